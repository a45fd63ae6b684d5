/*
 * Builds each voice chat type named SWIGTYPE_p_p_vx_req_… through its non-public (IntPtr, bool)
 * constructor at address 0x1234, then uses reflection to check that its static getCPtr and
 * swigRelease return a HandleRef holding that address with the object as wrapper, and a zero
 * handle for null.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

// The voice chat's native request handles keep their address and map null to a zero pointer.
public class BelleliaHandleTests
{
    static Type[] Handles() => typeof(Unity.Services.Bellelia.SWIGTYPE_p_p_vx_req_account_web_call).Assembly.GetTypes()
        .Where(t => t.Name.StartsWith("SWIGTYPE_p_p_vx_req_")).ToArray();

    [Fact]
    public void Bellelia_handles_keep_their_address_and_map_null_to_zero()
    {
        Assert.NotEmpty(Handles());
        foreach (Type type in Handles())
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(IntPtr), typeof(bool) });
            object handle = ctor.Invoke(new object[] { (IntPtr)0x1234, true });
            // getCPtr runs again after swigRelease, so the address must still be there after the
            // release.
            foreach (string name in new[] { "getCPtr", "swigRelease", "getCPtr" })
            {
                var method = type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic);
                var held = (HandleRef)method.Invoke(null, new[] { handle });
                Assert.Equal((IntPtr)0x1234, held.Handle);
                Assert.Same(handle, held.Wrapper);
                var none = (HandleRef)method.Invoke(null, new object[] { null });
                Assert.Equal(IntPtr.Zero, none.Handle);
            }
        }
    }
}
