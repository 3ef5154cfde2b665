/*
 * Checks the module's static state after the load run by Module1's static constructor, then
 * unloads twice and reloads while native start is forbidden. The test relies on each step leaving
 * Module1's fields as it set them, so the order of its asserts matters. It ends by checking the
 * failure message, the inner exception and that the failed load left no domain counted or lock
 * held.
 */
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
            // The first read of a Module1 field runs its static constructor, so a completed load
            // is expected here.
            Xunit.Assert.Equal(1, Module1.initialized);
            Xunit.Assert.Equal(1, Module1.domainCount);
            Xunit.Assert.True(Module1.perProcessInitialized);
            Xunit.Assert.True(Module1.nativeInitialized);
            Xunit.Assert.True(Module1.nativeNeedsExit);
            Xunit.Assert.True(Module1.IsDefaultDomainInitialized());
            Xunit.Assert.True(Module1.__onexitbegin_m != null);
            Xunit.Assert.True(Module1.__onexitbegin_app_domain != null);
            Xunit.Assert.Equal(2, Module1.exitLockCount);

            // The second call must find both lists already null and leave the counts at 0 rather
            // than drive them lower.
            Module1.DomainUnload(null, System.EventArgs.Empty);
            Module1.DomainUnload(null, System.EventArgs.Empty);
            Xunit.Assert.True(Module1.__onexitbegin_m == null && Module1.__onexitend_m == null);
            Xunit.Assert.True(Module1.__onexitbegin_app_domain == null && Module1.__onexitend_app_domain == null);
            Xunit.Assert.Equal(0, Module1.exitLockCount);
            Xunit.Assert.Equal(0, Module1.domainCount);
            Xunit.Assert.False(Module1.perProcessInitialized);

            // A load from the loader's process attach may not initialize the native part.
            Module1.__native_dllmain_reason = 1u;
            // Without this reset InitializeProcess would not enter its native branch and would not
            // throw.
            Module1.__native_startup_state = __enative_startup_state.__uninitialized;
            ModuleSupport.LanguageSupport languageSupport;
            Module1.LanguageSupportInit(&languageSupport);
            ModuleSupport.ModuleLoadException thrown = null;
            try
            {
                Module1.Load(&languageSupport);
            }
            catch (ModuleSupport.ModuleLoadException exception)
            {
                thrown = exception;
            }
            finally
            {
                Module1.LanguageSupportFree(&languageSupport);
                // Restored in finally so later code sees no loader reason again.
                Module1.__native_dllmain_reason = uint.MaxValue;
            }
            Xunit.Assert.NotNull(thrown);
            // This is the default-domain message, not the appdomain one that RunLoadSteps sets
            // later, because the failure comes from the default-domain step.
            Xunit.Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", thrown.Message);
            Xunit.Assert.IsType<System.InvalidOperationException>(thrown.InnerException);
            // A failed load leaves no domain counted and no exit lock held.
            Xunit.Assert.Equal(0, Module1.domainCount);
            Xunit.Assert.Equal(0, Module1.exitLockCount);
        }
    }
}
