// Stand-in for Qmodel.CSolid of the Qmodel assembly, which cannot be had here: only the members
// that Module1.SolidToManaged calls, with what the setters store kept in public fields.
namespace Qmodel
{
    public class CSolid
    {
        public int id;
        public sbyte typeId;
        public int materialId;
        public int topMaterialId;
        public int bottomMaterialId;
        public int pathId;
        public bool isVoidCutter;
        public double parameterValue;
        public System.Collections.Generic.List<int> profileIds = new System.Collections.Generic.List<int>();
        public System.Collections.Generic.List<int> cutterIds = new System.Collections.Generic.List<int>();

        // In this stand-in, type id 1 is an extrusion and 2 a revolve.
        public bool isExtrusion => typeId == 1;

        public bool isRevolve => typeId == 2;

        public void setId(
            int value)
        {
            id = value;
        }

        public void setTypeId(
            sbyte value)
        {
            typeId = value;
        }

        public void setMaterialId(
            int value)
        {
            materialId = value;
        }

        public void setTopMaterialId(
            int value)
        {
            topMaterialId = value;
        }

        public void setBottomMaterialId(
            int value)
        {
            bottomMaterialId = value;
        }

        public void setPathId(
            int value)
        {
            pathId = value;
        }

        public void setIsVoidCutter(
            bool value)
        {
            isVoidCutter = value;
        }

        public void setParameterValue(
            double value)
        {
            parameterValue = value;
        }

        public void addProfileId(
            int value)
        {
            profileIds.Add(value);
        }

        public void addCutterId(
            int value)
        {
            cutterIds.Add(value);
        }
    }
}
