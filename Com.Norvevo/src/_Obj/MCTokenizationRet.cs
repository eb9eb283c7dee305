/*
 * Wraps the Java class com/norvevo/obj/MCTokenizationRet so managed code can read and write its
 * seven string properties: ActionType, BindCardErrDesc, CcName, CcNo, SBankName, SCountry and
 * TokenId. Each property getter or setter calls the matching Java getX or setX method through the
 * static _members table, converting between managed strings and JNI string references. For the
 * other direction, each accessor has a static n_ callback and a lazily cached delegate, named in
 * its Register attribute, so Java calls can be routed to managed overrides. All instances share
 * _members and the cached delegates, and nothing else is stored on the managed side.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Com.Norvevo.Obj {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']"
	[global::Android.Runtime.Register ("com/norvevo/obj/MCTokenizationRet", DoNotGenerateAcw=true)]
	public class MCTokenizationRet : global::Java.Lang.Object {
		/// <summary>
		/// Hides the base member with this class's own JNI class handle, taken from _members.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning the shared _members makes the inherited Java.Lang.Object machinery resolve
		/// method IDs against com/norvevo/obj/MCTokenizationRet rather than java/lang/Object.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Tells the base class which Java class handle belongs to this binding level; it is the
		/// same handle as class_ref.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed counterpart of ThresholdClass, giving the managed type that _members was
		/// built for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an already existing Java reference instead of creating one. The transfer argument
		/// decides whether the wrapper takes over that reference or leaves it with the caller.
		/// </summary>
		protected MCTokenizationRet (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Built once when the type initializes, and used by every constructor, getter and setter
		/// below to look up and invoke Java members by name and signature.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/norvevo/obj/MCTokenizationRet", typeof (MCTokenizationRet));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/constructor[@name='MCTokenizationRet' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MCTokenizationRet () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor is given IntPtr.Zero, so a non-zero Handle here means a Java
			// peer is already attached. Returning keeps a second Java object from being created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Passing GetType() instead of the fixed class lets a managed subclass be created as
			// its own Java type. The returned local reference is not yet owned by anything.
			global::Java.Interop.JniObjectReference native_ctor_ = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef hands the local reference to the wrapper, so it must not be used or
			// deleted elsewhere afterward.
			SetHandle (native_ctor_.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			// The handle is set before this step, so the managed peer is already bound while the
			// Java no-argument constructor completes.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);

		}

		/// <summary>
		/// Null until the runtime first asks for it, then reused for every later request.
		/// </summary>
		static Delegate cb_getActionType;
		/// <summary>
		/// The Register attribute on the ActionType getter names this connector. It wraps
		/// n_GetActionType in a delegate the runtime can register as a native method.
		/// </summary>
		static Delegate GetGetActionTypeHandler ()
		{
			if (cb_getActionType == null)
				cb_getActionType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetActionType);
			return cb_getActionType;
		}

		/// <summary>
		/// Finds the managed wrapper for the Java receiver without taking ownership of
		/// native__this, then reads the virtual ActionType, so a managed override is used. The
		/// result goes back to Java as a new string reference.
		/// </summary>
		static IntPtr n_GetActionType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ActionType);
		}

		/// <summary>
		/// Cache for the setter callback, filled on first use in the same way as cb_getActionType.
		/// </summary>
		static Delegate cb_setActionType_Ljava_lang_String_;
		/// <summary>
		/// Named as the connector in the Register attribute on the ActionType setter.
		/// </summary>
		static Delegate GetSetActionType_Ljava_lang_String_Handler ()
		{
			if (cb_setActionType_Ljava_lang_String_ == null)
				cb_setActionType_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetActionType_Ljava_lang_String_);
			return cb_setActionType_Ljava_lang_String_;
		}

		/// <summary>
		/// DoNotTransfer in both lookups leaves the caller's references untouched. The Java string
		/// is copied into a managed string before the virtual setter runs.
		/// </summary>
		static void n_SetActionType_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_actionType)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? actionType = JNIEnv.GetString (native_actionType, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ActionType = actionType;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getActionType' and count(parameter)=0]"
		public virtual unsafe string? ActionType {
			// Binds this getter to Java getActionType with signature ()Ljava/lang/String; and
			// names the handler used for the reverse direction.
			[Register ("getActionType", "()Ljava/lang/String;", "GetGetActionTypeHandler")]
			get {
				// The id string joins the method name and JNI signature. _members uses it as the
				// lookup key for the method.
				const string __id = "getActionType.()Ljava/lang/String;";
				// TransferLocalRef lets GetString release the returned local reference after
				// copying it, so repeated reads do not pile up local references.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Binds the setter to Java setActionType, which takes one String and returns void.
			[Register ("setActionType", "(Ljava/lang/String;)V", "GetSetActionType_Ljava_lang_String_Handler")]
			set {
				const string __id = "setActionType.(Ljava/lang/String;)V";
				// Creates a local reference that this setter owns until the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// One argument slot on the stack, matching the single String parameter in the
					// signature.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Runs even if the Java call throws, so the local reference from NewString is
					// always released.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the BindCardErrDesc getter callback, built lazily like the ActionType
		/// ones.
		/// </summary>
		static Delegate cb_getBindCardErrDesc;
		static Delegate GetGetBindCardErrDescHandler ()
		{
			if (cb_getBindCardErrDesc == null)
				cb_getBindCardErrDesc = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetBindCardErrDesc);
			return cb_getBindCardErrDesc;
		}

		/// <summary>
		/// Called from Java. It reads the possibly overridden managed BindCardErrDesc and returns
		/// it as a new Java string.
		/// </summary>
		static IntPtr n_GetBindCardErrDesc (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BindCardErrDesc);
		}

		static Delegate cb_setBindCardErrDesc_Ljava_lang_String_;
		static Delegate GetSetBindCardErrDesc_Ljava_lang_String_Handler ()
		{
			if (cb_setBindCardErrDesc_Ljava_lang_String_ == null)
				cb_setBindCardErrDesc_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetBindCardErrDesc_Ljava_lang_String_);
			return cb_setBindCardErrDesc_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the incoming Java string without owning it, then assigns it through the virtual
		/// BindCardErrDesc setter.
		/// </summary>
		static void n_SetBindCardErrDesc_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_bindCardErrDesc)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? bindCardErrDesc = JNIEnv.GetString (native_bindCardErrDesc, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.BindCardErrDesc = bindCardErrDesc;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getBindCardErrDesc' and count(parameter)=0]"
		public virtual unsafe string? BindCardErrDesc {
			[Register ("getBindCardErrDesc", "()Ljava/lang/String;", "GetGetBindCardErrDescHandler")]
			get {
				const string __id = "getBindCardErrDesc.()Ljava/lang/String;";
				// The same call-then-release pattern as ActionType, keyed by the
				// getBindCardErrDesc id.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setBindCardErrDesc", "(Ljava/lang/String;)V", "GetSetBindCardErrDesc_Ljava_lang_String_Handler")]
			set {
				const string __id = "setBindCardErrDesc.(Ljava/lang/String;)V";
				// The local string reference lives only for this call and is freed in the finally
				// block below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cache for the CcName getter callback. It stays null until the connector first runs.
		/// </summary>
		static Delegate cb_getCcName;
		static Delegate GetGetCcNameHandler ()
		{
			if (cb_getCcName == null)
				cb_getCcName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCcName);
			return cb_getCcName;
		}

		static IntPtr n_GetCcName (IntPtr jnienv, IntPtr native__this)
		{
			// Reads CcName through the virtual property, so a managed override decides what Java
			// receives.
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CcName);
		}

		static Delegate cb_setCcName_Ljava_lang_String_;
		static Delegate GetSetCcName_Ljava_lang_String_Handler ()
		{
			if (cb_setCcName_Ljava_lang_String_ == null)
				cb_setCcName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetCcName_Ljava_lang_String_);
			return cb_setCcName_Ljava_lang_String_;
		}

		static void n_SetCcName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_ccName)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer means the caller's reference to native_ccName stays valid after this
			// copy.
			string? ccName = JNIEnv.GetString (native_ccName, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.CcName = ccName;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getCcName' and count(parameter)=0]"
		public virtual unsafe string? CcName {
			[Register ("getCcName", "()Ljava/lang/String;", "GetGetCcNameHandler")]
			get {
				const string __id = "getCcName.()Ljava/lang/String;";
				// Invokes Java getCcName virtually and copies the result, releasing the local
				// reference.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setCcName", "(Ljava/lang/String;)V", "GetSetCcName_Ljava_lang_String_Handler")]
			set {
				const string __id = "setCcName.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					// Passes the single string argument. The finally block below frees it whether
					// or not this throws.
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Lazily built delegate for the CcNo getter callback, shared by all instances.
		/// </summary>
		static Delegate cb_getCcNo;
		static Delegate GetGetCcNoHandler ()
		{
			if (cb_getCcNo == null)
				cb_getCcNo = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCcNo);
			return cb_getCcNo;
		}

		static IntPtr n_GetCcNo (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Returns the managed CcNo value to Java as a new string reference.
			return JNIEnv.NewString (__this.CcNo);
		}

		static Delegate cb_setCcNo_Ljava_lang_String_;
		static Delegate GetSetCcNo_Ljava_lang_String_Handler ()
		{
			if (cb_setCcNo_Ljava_lang_String_ == null)
				cb_setCcNo_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetCcNo_Ljava_lang_String_);
			return cb_setCcNo_Ljava_lang_String_;
		}

		static void n_SetCcNo_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_ccNo)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? ccNo = JNIEnv.GetString (native_ccNo, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Stores the copied value through the CcNo setter, which calls back into Java setCcNo.
			__this.CcNo = ccNo;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getCcNo' and count(parameter)=0]"
		public virtual unsafe string? CcNo {
			[Register ("getCcNo", "()Ljava/lang/String;", "GetGetCcNoHandler")]
			get {
				const string __id = "getCcNo.()Ljava/lang/String;";
				// Invokes Java getCcNo and releases the local reference once the string is copied.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setCcNo", "(Ljava/lang/String;)V", "GetSetCcNo_Ljava_lang_String_Handler")]
			set {
				const string __id = "setCcNo.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the setter's temporary string reference after the Java call, including
					// on failure.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cache for the SBankName getter callback. The static field is shared across all
		/// instances.
		/// </summary>
		static Delegate cb_getSBankName;
		static Delegate GetGetSBankNameHandler ()
		{
			if (cb_getSBankName == null)
				cb_getSBankName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSBankName);
			return cb_getSBankName;
		}

		static IntPtr n_GetSBankName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Converts the managed SBankName value into a new Java string for the Java caller.
			return JNIEnv.NewString (__this.SBankName);
		}

		static Delegate cb_setSBankName_Ljava_lang_String_;
		static Delegate GetSetSBankName_Ljava_lang_String_Handler ()
		{
			if (cb_setSBankName_Ljava_lang_String_ == null)
				cb_setSBankName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSBankName_Ljava_lang_String_);
			return cb_setSBankName_Ljava_lang_String_;
		}

		static void n_SetSBankName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_SBankName)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The local variable takes the property's own name, so the assignment below depends on
			// the __this prefix to mean the property.
			string? SBankName = JNIEnv.GetString (native_SBankName, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SBankName = SBankName;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getSBankName' and count(parameter)=0]"
		public virtual unsafe string? SBankName {
			[Register ("getSBankName", "()Ljava/lang/String;", "GetGetSBankNameHandler")]
			get {
				const string __id = "getSBankName.()Ljava/lang/String;";
				// Invokes Java getSBankName and copies the returned string, releasing the
				// reference.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setSBankName", "(Ljava/lang/String;)V", "GetSetSBankName_Ljava_lang_String_Handler")]
			set {
				const string __id = "setSBankName.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Releases the reference created for the SBankName argument.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the SCountry getter callback.
		/// </summary>
		static Delegate cb_getSCountry;
		static Delegate GetGetSCountryHandler ()
		{
			if (cb_getSCountry == null)
				cb_getSCountry = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSCountry);
			return cb_getSCountry;
		}

		static IntPtr n_GetSCountry (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The virtual SCountry read lets a managed subclass supply the value Java sees.
			return JNIEnv.NewString (__this.SCountry);
		}

		static Delegate cb_setSCountry_Ljava_lang_String_;
		static Delegate GetSetSCountry_Ljava_lang_String_Handler ()
		{
			if (cb_setSCountry_Ljava_lang_String_ == null)
				cb_setSCountry_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSCountry_Ljava_lang_String_);
			return cb_setSCountry_Ljava_lang_String_;
		}

		static void n_SetSCountry_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_SCountry)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? SCountry = JNIEnv.GetString (native_SCountry, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Assigns through the virtual SCountry setter, which forwards the value to Java
			// setSCountry.
			__this.SCountry = SCountry;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getSCountry' and count(parameter)=0]"
		public virtual unsafe string? SCountry {
			[Register ("getSCountry", "()Ljava/lang/String;", "GetGetSCountryHandler")]
			get {
				const string __id = "getSCountry.()Ljava/lang/String;";
				// Invokes Java getSCountry and transfers the local reference to GetString for
				// release.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setSCountry", "(Ljava/lang/String;)V", "GetSetSCountry_Ljava_lang_String_Handler")]
			set {
				const string __id = "setSCountry.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the temporary SCountry argument reference in every case.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the TokenId getter callback, the last of the seven accessor pairs.
		/// </summary>
		static Delegate cb_getTokenId;
		static Delegate GetGetTokenIdHandler ()
		{
			if (cb_getTokenId == null)
				cb_getTokenId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTokenId);
			return cb_getTokenId;
		}

		static IntPtr n_GetTokenId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Returns the managed TokenId value to Java as a new string reference.
			return JNIEnv.NewString (__this.TokenId);
		}

		static Delegate cb_setTokenId_Ljava_lang_String_;
		static Delegate GetSetTokenId_Ljava_lang_String_Handler ()
		{
			if (cb_setTokenId_Ljava_lang_String_ == null)
				cb_setTokenId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetTokenId_Ljava_lang_String_);
			return cb_setTokenId_Ljava_lang_String_;
		}

		static void n_SetTokenId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tokenId)
		{
			global::Com.Norvevo.Obj.MCTokenizationRet __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.Obj.MCTokenizationRet> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string? tokenId = JNIEnv.GetString (native_tokenId, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Copies the Java value and stores it through the virtual TokenId setter.
			__this.TokenId = tokenId;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo.obj']/class[@name='MCTokenizationRet']/method[@name='getTokenId' and count(parameter)=0]"
		public virtual unsafe string? TokenId {
			[Register ("getTokenId", "()Ljava/lang/String;", "GetGetTokenIdHandler")]
			get {
				const string __id = "getTokenId.()Ljava/lang/String;";
				// Invokes Java getTokenId and releases the returned local reference after copying.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setTokenId", "(Ljava/lang/String;)V", "GetSetTokenId_Ljava_lang_String_Handler")]
			set {
				const string __id = "setTokenId.(Ljava/lang/String;)V";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the TokenId argument reference even if setTokenId throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

	}
}
#pragma warning restore 1591
