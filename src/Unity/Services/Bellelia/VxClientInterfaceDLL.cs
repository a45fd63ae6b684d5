/*
 * Wraps opaque native pointers in managed objects so they can be handed to unmanaged calls as
 * HandleRef values. Every class below has the same shape. A private HandleRef pairs the raw IntPtr
 * with the wrapper object. An internal constructor stores a pointer received from elsewhere, and a
 * protected constructor yields a zero handle. Two static helpers turn a possibly null wrapper into
 * a HandleRef for marshaling. No class exposes members that read or change what the pointer refers
 * to, and nothing here frees it.
 */
using System;
using System.Runtime.InteropServices;

namespace Unity.Services.Bellelia 
{
        
/// <summary>
/// Declared with no access modifier inside the namespace, so the class is internal and only code in
/// the same assembly can create or pass these wrappers.
/// </summary>
class SWIGTYPE_p_p_vx_req_account_send_user_app_data {
    /// <summary>
    /// Assigned only by the constructors and never changed afterwards, so the pointer an instance
    /// carries is fixed for that instance's whole life.
    /// </summary>
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_account_send_user_app_data(IntPtr cPtr, bool futureUse) {
      // Passing this as the HandleRef wrapper keeps the managed object reachable while a platform
      // invoke call that receives the HandleRef is running, so the garbage collector cannot
      // reclaim the wrapper before that call returns.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_account_send_user_app_data() {
      // With a null wrapper and IntPtr.Zero, a subclass built through this constructor hands
      // native code a zero pointer, the same value getCPtr gives for a null argument.
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_account_send_user_app_data obj) {
      // Example: getCPtr(null) yields a HandleRef whose Handle is IntPtr.Zero and whose Wrapper is
      // null; getCPtr(w) for a wrapper built from pointer p yields w's stored HandleRef holding p
      // and w.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_account_send_user_app_data obj) {
      if (obj != null) {
        // Returns the stored handle exactly as getCPtr does; swigCPtr is left untouched, so the
        // instance still refers to the same pointer after this call.
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Same layout as the class above: one private HandleRef and nothing that reads or writes the
/// native data, so an instance serves only as a token passed back to native calls.
/// </summary>
class SWIGTYPE_p_p_vx_req_account_set_login_properties {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_account_set_login_properties(IntPtr cPtr, bool futureUse) {
      // IntPtr.Zero is accepted here without a check; the result holds a zero handle with a
      // non-null wrapper, and native code receives the same zero pointer as in the null case of
      // getCPtr.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_account_set_login_properties() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_account_set_login_properties obj) {
      // HandleRef is a struct, so the caller receives a copy; nothing done with the returned value
      // can alter the field stored in obj.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_account_set_login_properties obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        // A null object maps to a fresh zero handle instead of an exception, so passing null never
        // throws here and yields a zero pointer.
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Equality is not overridden, so two wrappers holding the same pointer compare unequal with ==;
/// compare their getCPtr(...).Handle values to test whether they share a pointer.
/// </summary>
class SWIGTYPE_p_p_vx_req_account_set_presence {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_account_set_presence(IntPtr cPtr, bool futureUse) {
      // Each call creates a separate wrapper, so wrapping one pointer twice gives two objects
      // whose HandleRefs name different wrappers but the same handle.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_account_set_presence() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_account_set_presence obj) {
      // Reading the field through a static helper rather than an instance member lets callers pass
      // null without checking first.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_account_set_presence obj) {
      if (obj != null) {
        // No release step happens here; because the class has no Dispose method or finalizer,
        // nothing in it ever frees the memory the pointer refers to.
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Instances carry no state besides the handle, so discarding one leaves the native memory exactly
/// as it was.
/// </summary>
class SWIGTYPE_p_p_vx_req_account_update_account {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_account_update_account(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_account_update_account() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_account_update_account obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_account_update_account obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_account_web_call {
    private HandleRef swigCPtr;

    /// <summary>
    /// HandleRef(this, cPtr) stores cPtr as given, without validating it or touching the memory it
    /// points to.
    /// </summary>
    internal SWIGTYPE_p_p_vx_req_account_web_call(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_account_web_call() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_account_web_call obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_account_web_call obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_capture_audio_start {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_capture_audio_start(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Reachable only from subclasses; a subclass that never calls the internal constructor is left
    /// holding a zero handle.
    /// </summary>
    protected SWIGTYPE_p_p_vx_req_aux_capture_audio_start() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_capture_audio_start obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_capture_audio_start obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_capture_audio_stop {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_capture_audio_stop(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_capture_audio_stop() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_capture_audio_stop obj) {
      // For a null obj the conditional builds a new zero HandleRef on each call; for a non-null
      // obj it returns the field, whose Wrapper is obj itself.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_capture_audio_stop obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_connectivity_info {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_connectivity_info(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_connectivity_info() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_connectivity_info obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Gives the same result as getCPtr for both null and non-null input; only the if/else layout
    /// differs.
    /// </summary>
    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_connectivity_info obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_create_account {
    /// <summary>
    /// Private, so other code reaches the pointer only through getCPtr or swigRelease, both of
    /// which need the wrapper object.
    /// </summary>
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_create_account(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_create_account() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_create_account obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_create_account obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_deactivate_account {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_deactivate_account(IntPtr cPtr, bool futureUse) {
      // Nothing here copies or dereferences cPtr, so constructing the wrapper costs one HandleRef
      // and cannot fail on a bad pointer.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_deactivate_account() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_deactivate_account obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_deactivate_account obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_diagnostic_state_dump {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_diagnostic_state_dump(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_diagnostic_state_dump() {
      // The null wrapper means this HandleRef keeps nothing alive during a call, which matters
      // little since its handle is zero.
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_diagnostic_state_dump obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_diagnostic_state_dump obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_get_capture_devices {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_get_capture_devices(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_capture_devices() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_capture_devices obj) {
      // Example: two calls getCPtr(null) return separate HandleRef values, each with Handle equal
      // to IntPtr.Zero and Wrapper null.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_capture_devices obj) {
      // Because the field is never cleared, calling this twice on the same object returns the same
      // handle both times.
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Like its siblings, this class only relays a pointer; the type name gives distinct wrapper types
/// to otherwise identical pointers, so the compiler keeps them from being mixed up.
/// </summary>
class SWIGTYPE_p_p_vx_req_aux_get_derumbler_properties {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_get_derumbler_properties(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_derumbler_properties() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_derumbler_properties obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_derumbler_properties obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_get_mic_level {
    private HandleRef swigCPtr;

    /// <summary>
    /// The pointer is kept as an IntPtr, so its width follows the running process and no truncation
    /// occurs on 64-bit platforms.
    /// </summary>
    internal SWIGTYPE_p_p_vx_req_aux_get_mic_level(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_mic_level() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_mic_level obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_mic_level obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_get_render_devices {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_get_render_devices(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_render_devices() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_render_devices obj) {
      // A wrapper made by the protected constructor and a null argument both produce Handle
      // IntPtr.Zero here, so native code cannot tell them apart.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_render_devices obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_get_speaker_level {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_get_speaker_level(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_speaker_level() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_speaker_level obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_speaker_level obj) {
      // The returned HandleRef has obj as its Wrapper, so obj stays reachable for as long as the
      // native call using the value runs.
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Holding no native resource of its own, an instance may be shared between callers; none of the
/// code here mutates it after construction.
/// </summary>
class SWIGTYPE_p_p_vx_req_aux_get_vad_properties {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_get_vad_properties(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_get_vad_properties() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_get_vad_properties obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_get_vad_properties obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_global_monitor_keyboard_mouse {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_global_monitor_keyboard_mouse(IntPtr cPtr, bool futureUse) {
      // Callers must pass a pointer meant for this type; nothing checks that cPtr actually refers
      // to the kind of data the class name suggests.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_global_monitor_keyboard_mouse() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_global_monitor_keyboard_mouse obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_global_monitor_keyboard_mouse obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_notify_application_state_change {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_notify_application_state_change(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Protected access plus the zero handle let a derived class exist before it has any native
    /// pointer to hold.
    /// </summary>
    protected SWIGTYPE_p_p_vx_req_aux_notify_application_state_change() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_notify_application_state_change obj) {
      // Use this helper whenever a wrapper is passed into native code, so that a null wrapper
      // becomes a zero pointer rather than a NullReferenceException.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_notify_application_state_change obj) {
      if (obj != null) {
        // Ownership of the pointer is not transferred by this call; the object and any other
        // holders keep using the same handle afterwards.
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_play_audio_buffer {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_play_audio_buffer(IntPtr cPtr, bool futureUse) {
      // The constructor runs no other logic, so wrapping a pointer has no side effect on the
      // native side.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_play_audio_buffer() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_play_audio_buffer obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_play_audio_buffer obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_reactivate_account {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_reactivate_account(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_reactivate_account() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_reactivate_account obj) {
      // Example: for wrapper w holding p, getCPtr(w).Handle is p and getCPtr(w).Wrapper is w
      // itself.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_reactivate_account obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        // The else branch allocates nothing on the native side; a zero HandleRef is a plain value.
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_render_audio_modify {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_render_audio_modify(IntPtr cPtr, bool futureUse) {
      // Storing this inside the HandleRef means the handle always names its own wrapper, the case
      // shown when getCPtr returns the field.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_render_audio_modify() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_render_audio_modify obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_render_audio_modify obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_render_audio_start {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_render_audio_start(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_render_audio_start() {
      // No native call is made here, so a wrapper built this way is valid to pass wherever a zero
      // pointer is acceptable.
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_render_audio_start obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_render_audio_start obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_render_audio_stop {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_render_audio_stop(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_render_audio_stop() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_render_audio_stop obj) {
      // The null check happens before the field access, so obj.swigCPtr is read only on an
      // existing instance.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_render_audio_stop obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/// <summary>
/// Identical in layout to every other class in this namespace; swigCPtr is the only field.
/// </summary>
class SWIGTYPE_p_p_vx_req_aux_reset_password {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_reset_password(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_reset_password() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_reset_password obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_reset_password obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_set_capture_device {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_set_capture_device(IntPtr cPtr, bool futureUse) {
      // The same pointer may be wrapped by several instances; none of them claims it exclusively.
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_set_capture_device() {
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_set_capture_device obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_set_capture_device obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }

class SWIGTYPE_p_p_vx_req_aux_set_derumbler_properties {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_p_vx_req_aux_set_derumbler_properties(IntPtr cPtr, bool futureUse) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_p_vx_req_aux_set_derumbler_properties() {
      // Subclass constructors that chain here start from a zero handle with no wrapper reference.
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_vx_req_aux_set_derumbler_properties obj) {
      // The ternary returns a copy of the stored HandleRef, so later calls see the same handle
      // value and the same wrapper.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    internal static HandleRef swigRelease(SWIGTYPE_p_p_vx_req_aux_set_derumbler_properties obj) {
      if (obj != null) {
        return obj.swigCPtr;
      } else {
        // Returning a zero handle keeps null input on the same path as any other wrapper, with no
        // special case needed at the call site.
        return new HandleRef(null, IntPtr.Zero);
      }
    }
  }
}
