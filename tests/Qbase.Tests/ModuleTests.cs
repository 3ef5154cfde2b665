namespace Qbase.Tests
{
    public class ModuleTests
    {
        /// <summary>
        /// One test, since each step changes the module's static state.
        /// </summary>
        [Xunit.Fact]
        public unsafe void ModuleLoadsUnloadsOnceAndReportsAFailedLoad()
        {
            Xunit.Assert.Equal(1, Module1.bc);
            Xunit.Assert.Equal(1, Module1.bi);
            Xunit.Assert.True(Module1.be);
            Xunit.Assert.True(Module1.bh);
            Xunit.Assert.True(Module1.bl);
            Xunit.Assert.True(Module1.ea());
            Xunit.Assert.True(Module1.bu != null);
            Xunit.Assert.True(Module1.__onexitbegin_app_domain != null);
            Xunit.Assert.Equal(2, Module1.bw);

            Module1.et(null, System.EventArgs.Empty);
            Module1.et(null, System.EventArgs.Empty);
            Xunit.Assert.True(Module1.bu == null && Module1.bv == null);
            Xunit.Assert.True(Module1.__onexitbegin_app_domain == null && Module1.__onexitend_app_domain == null);
            Xunit.Assert.Equal(0, Module1.bw);
            Xunit.Assert.Equal(0, Module1.bi);
            Xunit.Assert.False(Module1.be);

            // A load from the loader's process attach may not initialize the native part.
            Module1.__native_dllmain_reason = 1u;
            Module1.__native_startup_state = __enative_startup_state.__uninitialized;
            d.LanguageSupport languageSupport;
            Module1.ev(&languageSupport);
            d.ModuleLoadException thrown = null;
            try
            {
                Module1.ex(&languageSupport);
            }
            catch (d.ModuleLoadException exception)
            {
                thrown = exception;
            }
            finally
            {
                Module1.ew(&languageSupport);
                Module1.__native_dllmain_reason = uint.MaxValue;
            }
            Xunit.Assert.NotNull(thrown);
            Xunit.Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", thrown.Message);
            Xunit.Assert.IsType<System.InvalidOperationException>(thrown.InnerException);
            Xunit.Assert.Equal(0, Module1.bi);
            Xunit.Assert.Equal(0, Module1.bw);
        }
    }
}
