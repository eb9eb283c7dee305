/*
 * Wraps Java classes from the com.norvevo library so C# can create, call and receive calls from
 * them over JNI: a clickable activity with a nested socket factory, a payment entry point with
 * static fields and a getter for a shared instance, a web view client and static helpers. Each
 * wrapper keeps one static JniPeerMembers table tied to its Java class name. Constructors create
 * the Java object through that table and bind its handle. Methods put their arguments into a
 * JniArgumentValue array, call Java by a name-and-signature string and wrap the result. Java
 * strings and arrays made as local references are freed in finally blocks, and managed arguments
 * are kept alive until Java returns.
 */
using Android.App;
using Android.Runtime;
using System;
using Java.Interop;
using System.ComponentModel;

namespace Com.Norvevo
{
    [Register("com/norvevo/NorveVoIHSelectionActivity", DoNotGenerateAcw = true)]
    public class NorveVoIHSelectionActivity : Activity, global::Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Every member of the activity wrapper resolves methods and constructors through this
        /// table; the nested factory keeps its own table for its own Java class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/norvevo/NorveVoIHSelectionActivity", typeof(NorveVoIHSelectionActivity));

        /// <summary>
        /// Hides the inherited class_ref so code in this class gets the JNI class handle for the
        /// activity, not for Activity.
        /// </summary>
        internal static new IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        /// <summary>
        /// Returning this class's table makes calls made by base binding code resolve against the
        /// activity's Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base binding code which Java class and managed
        /// type this wrapper stands for.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Used when an existing Java object needs a managed wrapper; transfer says whether the
        /// wrapper takes over javaReference or leaves it to the caller.
        /// </summary>
        protected NorveVoIHSelectionActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe NorveVoIHSelectionActivity() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle is already set when the object was made from the Java side, and returning
            // here stops a second Java instance from being created.
            if (Handle != IntPtr.Zero)
                return;

            // The runtime type is passed, not typeof(NorveVoIHSelectionActivity), so a managed
            // subclass is created with its own Java class.
            var __o = _members.InstanceMethods.StartCreateInstance("()V", ((object)this).GetType(), null);
            // The handle is bound between StartCreateInstance and FinishCreateInstance, and these
            // steps must stay in this order. TransferLocalRef lets the wrapper take over the local
            // reference that StartCreateInstance returned.
            SetHandle(__o.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <summary>
        /// Built on first use by the handler below and then reused, so every Java-to-managed click
        /// goes through one delegate.
        /// </summary>
        static Delegate cb_onClick_Landroid_view_View_;
#pragma warning disable 0169
        static Delegate GetOnClick_Landroid_view_View_Handler()
        {
            if (cb_onClick_Landroid_view_View_ == null)
                cb_onClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_OnClick_Landroid_view_View_);
            return cb_onClick_Landroid_view_View_;
        }

        /// <summary>
        /// Java calls this entry point. It wraps the Java this and view without taking ownership,
        /// because JNI owns the references it passes in, and then forwards to OnClick.
        /// </summary>
        static void n_OnClick_Landroid_view_View_(IntPtr jnienv, IntPtr native__this, IntPtr native_view)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Norvevo.NorveVoIHSelectionActivity>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var view = global::Java.Lang.Object.GetObject<global::Android.Views.View>(native_view, JniHandleOwnership.DoNotTransfer);
            // OnClick is virtual, so a managed subclass that overrides it receives the click.
            __this.OnClick(view);
        }
#pragma warning restore 0169

        /// <summary>
        /// Calling OnClick from C# invokes Java's onClick through a virtual JNI call. A null view
        /// is sent as IntPtr.Zero.
        /// </summary>
        [Register("onClick", "(Landroid/view/View;)V", "GetOnClick_Landroid_view_View_Handler")]
        public virtual unsafe void OnClick(global::Android.Views.View? view)
        {
            const string __id = "onClick.(Landroid/view/View;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(view == null ? IntPtr.Zero : ((global::Java.Lang.Object)view).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Keeps the view wrapper from being collected while Java still uses its handle
                // during the call.
                global::System.GC.KeepAlive(view);
            }
        }

        /// <summary>
        /// Binds a nested Java class, as the $ in the registered name shows, that extends the
        /// Apache HTTP SSLSocketFactory binding.
        /// </summary>
        [Register("com/norvevo/NorveVoIHSelectionActivity$MySSLSocketFactory", DoNotGenerateAcw = true)]
        public class MySSLSocketFactory : global::Org.Apache.Http.Conn.Ssl.SSLSocketFactory
        {
            /// <summary>
            /// Separate from the outer class's table because it names the nested Java class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers("com/norvevo/NorveVoIHSelectionActivity$MySSLSocketFactory", typeof(MySSLSocketFactory));

            internal static new IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            protected override global::System.Type ThresholdType => _members.ManagedPeerType;

            /// <summary>
            /// Activation constructor for wrapping an existing Java factory object.
            /// </summary>
            protected MySSLSocketFactory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// As an inner Java class, its Java constructor takes the enclosing activity as a
            /// hidden first argument, which __self supplies.
            /// </summary>
            [Register(".ctor", "(Lcom/norvevo/NorveVoIHSelectionActivity;Ljava/security/KeyStore;)V", "")]
            public unsafe MySSLSocketFactory(global::Com.Norvevo.NorveVoIHSelectionActivity? __self, global::Java.Security.KeyStore? truststore) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // The signature is built at run time from the declaring type's JNI name. With the
                // declaring type registered as com/norvevo/NorveVoIHSelectionActivity, __id is
                // "(Lcom/norvevo/NorveVoIHSelectionActivity;Ljava/security/KeyStore;)V", matching
                // the Register attribute. It is built before the early return, so it is computed
                // even when the handle already exists.
                string __id = "(L" + JNIEnv.GetJniName(((object)this).GetType().DeclaringType) + ";Ljava/security/KeyStore;)V";

                if (Handle != IntPtr.Zero)
                    return;

                try
                {
                    var __args = stackalloc JniArgumentValue[2];
                    // Either argument may be null and is then passed to Java as IntPtr.Zero.
                    __args[0] = new JniArgumentValue(__self == null ? IntPtr.Zero : ((global::Java.Lang.Object)__self).Handle);
                    __args[1] = new JniArgumentValue(truststore == null ? IntPtr.Zero : ((global::Java.Lang.Object)truststore).Handle);
                    var __o = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                    SetHandle(__o.Handle, JniHandleOwnership.TransferLocalRef);
                    _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
                }
                finally
                {
                    // Both managed wrappers stay reachable until the Java constructor has finished
                    // with their handles.
                    global::System.GC.KeepAlive(__self);
                    global::System.GC.KeepAlive(truststore);
                }
            }
        }

    }
}

namespace Com.Norvevo
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.norvevo']"
    [global::Android.Runtime.Register("com/norvevo/NorveVoIH", DoNotGenerateAcw = true)]
    public sealed class PayNorveVoIH : global::Java.Lang.Object
    {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='ENV_DVL3']"
        [global::Android.Runtime.Register("ENV_DVL3")]
        public const int EnvDvl3 = (int)2;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='ENV_PRODUCTION']"
        [global::Android.Runtime.Register("ENV_PRODUCTION")]
        public const int EnvProduction = (int)1;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='ENV_SANDBOX']"
        [global::Android.Runtime.Register("ENV_SANDBOX")]
        public const int EnvSandbox = (int)3;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='KH']"
        [global::Android.Runtime.Register("KH")]
        public const string Kh = "KH";

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='MY']"
        [global::Android.Runtime.Register("MY")]
        public const string My = "MY";

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='PAY_METHOD_CREDIT_CARD']"
        [global::Android.Runtime.Register("PAY_METHOD_CREDIT_CARD")]
        public const int PayMethodCreditCard = (int)0;

        /// <summary>
        /// Field, method and constructor lookups for PayNorveVoIH resolve against the Java class
        /// com/norvevo/NorveVoIH, not a class named after the C# type.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/norvevo/NorveVoIH", typeof(PayNorveVoIH));

        // Metadata.xml XPath field reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/field[@name='_NorveVoIH']"
        [global::Android.Runtime.Register("_NorveVoIH")]
        public static global::Com.Norvevo.PayNorveVoIH NorveVoIH {
            // Each read fetches the static Java field again and wraps the new local reference.
            // Nothing is cached on the managed side, so values set from Java are seen at once.
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Norvevo.PayNorveVoIH>(_members.StaticFields.GetObjectValue("_NorveVoIH.Lcom/norvevo/NorveVoIH;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
            }

            // Stores the wrapper's Java object into the static field under the same field id that
            // the getter reads.
            set {
                var __id = "_NorveVoIH.Lcom/norvevo/NorveVoIH;";
                // A fresh local reference is made so SetValue has a reference to store.
                IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
                try {
                    _members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
                } finally {
                    // Once the field is set, the local reference is deleted, because the Java
                    // field keeps its own reference to the object.
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Gives the JNI class handle of com/norvevo/NorveVoIH, hiding the inherited one.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Internal because the class is sealed and Java objects of this type are wrapped by the
        /// runtime, not subclassed.
        /// </summary>
        internal PayNorveVoIH(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Passes the payment, context, result delegate and an int method code to Java checkout and
        /// returns the Intent that Java produces. The PayMethodCreditCard constant (0) is one value
        /// for that code.
        /// </summary>
        [global::Android.Runtime.Register ("checkout", "(Lcom/norvevo/NorveVoIHPayment;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;I)Landroid/content/Intent;", "")]
        public unsafe global::Android.Content.Intent? Checkout (global::Com.Norvevo.NorveVoIHPayment? NorveVoIHPayment, global::Android.Content.Context? paramContext, global::Com.Norvevo.NorveVoIHResultDelegate? paramPayPalResultDelegate, int norveVoMethod)
        {
            const string __id = "checkout.(Lcom/norvevo/NorveVoIHPayment;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;I)Landroid/content/Intent;";
            try {
                var __args = stackalloc JniArgumentValue[4];
                __args [0] = new JniArgumentValue ((NorveVoIHPayment == null) ? IntPtr.Zero : ((global::Java.Lang.Object) NorveVoIHPayment).Handle);
                __args [1] = new JniArgumentValue ((paramContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramContext).Handle);
                __args [2] = new JniArgumentValue ((paramPayPalResultDelegate == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramPayPalResultDelegate).Handle);
                // The int goes to Java by value, so there is no reference to free for it.
                __args [3] = new JniArgumentValue (norveVoMethod);
                // Nonvirtual invocation calls NorveVoIH's own checkout. Because the class is
                // sealed, no managed override could be skipped.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
                // TransferLocalRef gives the returned Intent wrapper ownership of Java's local
                // reference, so nothing is freed here.
                return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // The three object arguments stay alive until the nonvirtual call returns, because
                // Java reads their handles during it.
                global::System.GC.KeepAlive (NorveVoIHPayment);
                global::System.GC.KeepAlive (paramContext);
                global::System.GC.KeepAlive (paramPayPalResultDelegate);
            }
        }

        /// <summary>
        /// Follows the same marshal, call and wrap steps as Checkout, with an object of type
        /// NorveVoIHR first and no int argument.
        /// </summary>
        [global::Android.Runtime.Register ("requery", "(Lcom/norvevo/NorveVoIHR;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;)Landroid/content/Intent;", "")]
        public unsafe global::Android.Content.Intent? Requery (global::Com.Norvevo.NorveVoIHR? r, global::Android.Content.Context? paramContext, global::Com.Norvevo.NorveVoIHResultDelegate? paramPayPalResultDelegate)
        {
            const string __id = "requery.(Lcom/norvevo/NorveVoIHR;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;)Landroid/content/Intent;";
            try {
                var __args = stackalloc JniArgumentValue[3];
                __args [0] = new JniArgumentValue ((r == null) ? IntPtr.Zero : ((global::Java.Lang.Object) r).Handle);
                __args [1] = new JniArgumentValue ((paramContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramContext).Handle);
                __args [2] = new JniArgumentValue ((paramPayPalResultDelegate == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramPayPalResultDelegate).Handle);
                // Called nonvirtually, like Checkout, because the sealed class can have no managed
                // override.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                global::System.GC.KeepAlive (r);
                global::System.GC.KeepAlive (paramContext);
                global::System.GC.KeepAlive (paramPayPalResultDelegate);
            }
        }

        /// <summary>
        /// Same three-argument pattern as Requery, but it passes a payment object and calls Java
        /// selectPaymentMethod.
        /// </summary>
        [global::Android.Runtime.Register ("selectPaymentMethod", "(Lcom/norvevo/NorveVoIHPayment;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;)Landroid/content/Intent;", "")]
        public unsafe global::Android.Content.Intent? SelectPaymentMethod (global::Com.Norvevo.NorveVoIHPayment? NorveVoIHPayment, global::Android.Content.Context? paramContext, global::Com.Norvevo.NorveVoIHResultDelegate? paramPayPalResultDelegate)
        {
            const string __id = "selectPaymentMethod.(Lcom/norvevo/NorveVoIHPayment;Landroid/content/Context;Lcom/norvevo/NorveVoIHResultDelegate;)Landroid/content/Intent;";
            try {
                var __args = stackalloc JniArgumentValue[3];
                __args [0] = new JniArgumentValue ((NorveVoIHPayment == null) ? IntPtr.Zero : ((global::Java.Lang.Object) NorveVoIHPayment).Handle);
                __args [1] = new JniArgumentValue ((paramContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramContext).Handle);
                __args [2] = new JniArgumentValue ((paramPayPalResultDelegate == null) ? IntPtr.Zero : ((global::Java.Lang.Object) paramPayPalResultDelegate).Handle);
                // The Intent comes back as a local reference that the wrapper below takes over.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                global::System.GC.KeepAlive (NorveVoIHPayment);
                global::System.GC.KeepAlive (paramContext);
                global::System.GC.KeepAlive (paramPayPalResultDelegate);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/method[@name='getInstance' and count(parameter)=0]"
        public static unsafe global::Com.Norvevo.PayNorveVoIH? Instance {
            // Each read calls the static Java getInstance with no arguments, so the null argument
            // array is correct. The wrapper comes from whatever object Java returns.
            [Register ("getInstance", "()Lcom/norvevo/NorveVoIH;", "")]
            get {
                const string __id = "getInstance.()Lcom/norvevo/NorveVoIH;";
                // Static methods need no target instance, so only the id and arguments are passed.
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, null);
                return global::Java.Lang.Object.GetObject<global::Com.Norvevo.PayNorveVoIH>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            }
        }

        // This method provides the Java constructor binding.
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.norvevo']/class[@name='NorveVoIH']/constructor[@name='NorveVoIH' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe PayNorveVoIH() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when a handle is already bound, for example when Java made this
            // object.
            if (Handle != IntPtr.Zero)
                return;

            // Because the class is sealed, GetType() here is always PayNorveVoIH, so the Java
            // class is always com/norvevo/NorveVoIH.
            var __o = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(__o.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }
    }
}

namespace Com.Norvevo.Widget
{
    /// <summary>
    /// Wraps a Java WebViewClient subclass whose constructor takes an activity, an array of views
    /// and a first URL.
    /// </summary>
    [global::Android.Runtime.Register("com/norvevo/widget/NorveVoWebViewClient", DoNotGenerateAcw = true)]
    public class NorveVoWebViewClient : global::Android.Webkit.WebViewClient
    {
        /// <summary>
        /// All constructor lookups for the web view client resolve against
        /// com/norvevo/widget/NorveVoWebViewClient.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/norvevo/widget/NorveVoWebViewClient", typeof(NorveVoWebViewClient));

        internal static new IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Activation constructor for wrapping an existing Java client.
        /// </summary>
        protected NorveVoWebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Lcom/norvevo/NorveVoIHActivity;[Landroid/view/View;Ljava/lang/String;)V", "")]
        public unsafe NorveVoWebViewClient(global::Com.Norvevo.NorveVoIHActivity? act, global::Android.Views.View[]? viewGroup, string? firstUrl) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Stops a second Java object from being created when a handle already exists.
            if (Handle != IntPtr.Zero)
                return;

            // The managed View array and the string are copied into new Java local references
            // before the call, and both are released in the finally block below.
            IntPtr native_viewGroup = JNIEnv.NewArray(viewGroup);
            IntPtr native_firstUrl = JNIEnv.NewString(firstUrl);
            try
            {
                var __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(act == null ? IntPtr.Zero : ((global::Java.Lang.Object)act).Handle);
                __args[1] = new JniArgumentValue(native_viewGroup);
                __args[2] = new JniArgumentValue(native_firstUrl);
                // The signature string must match the Register attribute exactly, since the
                // constructor is looked up by it.
                var __o = _members.InstanceMethods.StartCreateInstance("(Lcom/norvevo/NorveVoIHActivity;[Landroid/view/View;Ljava/lang/String;)V", ((object)this).GetType(), __args);
                SetHandle(__o.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Lcom/norvevo/NorveVoIHActivity;[Landroid/view/View;Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Only a non-null managed array was turned into a Java array. Elements are copied
                // back first, so any change the Java constructor made to the array shows in
                // viewGroup, and then the local reference is deleted.
                if (viewGroup != null)
                {
                    JNIEnv.CopyArray(native_viewGroup, viewGroup);
                    JNIEnv.DeleteLocalRef(native_viewGroup);
                }
                // Freed unconditionally, unlike the array reference.
                JNIEnv.DeleteLocalRef(native_firstUrl);
                // Keeps the activity and the view wrappers alive until the Java constructor has
                // used their handles.
                global::System.GC.KeepAlive(act);
                global::System.GC.KeepAlive(viewGroup);
            }
        }

    }
}

namespace Com.Norvevo.Utils
{
	/// <summary>
	/// Wraps com/norvevo/utils/NorveVoIHSDKAppUtils. Its useful members are static, so callers
	/// normally need no instance.
	/// </summary>
	[global::Android.Runtime.Register ("com/norvevo/utils/NorveVoIHSDKAppUtils", DoNotGenerateAcw=true)]
	public class NorveVoIHSDKAppUtils : global::Java.Lang.Object {

		/// <summary>
		/// Static calls go through StaticMethods on this table, which needs no instance handle.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/norvevo/utils/NorveVoIHSDKAppUtils", typeof (NorveVoIHSDKAppUtils));

		internal static new IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType => _members.ManagedPeerType;

		/// <summary>
		/// Activation constructor for wrapping an existing Java utility object.
		/// </summary>
		protected NorveVoIHSDKAppUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creating an instance follows the same handle check, create, bind and finish steps as the
		/// other default constructors.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public unsafe NorveVoIHSDKAppUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Passes the managed string to Java base64URLDecode and gets the decoded value back as a
		/// managed string.
		/// </summary>
		[Register ("base64URLDecode", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string Base64URLDecode (string? encodedURL)
		{
			const string __id = "base64URLDecode.(Ljava/lang/String;)Ljava/lang/String;";
			// The input becomes a Java local string reference, which the finally block deletes
			// once the call returns.
			IntPtr native_encodedURL = JNIEnv.NewString (encodedURL);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_encodedURL);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// GetString reads the Java result and frees its local reference because of
				// TransferLocalRef.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_encodedURL);
			}
		}

		/// <summary>
		/// Takes no arguments, so it needs no marshaling and nothing to free. The Java int comes
		/// back directly as a C# int.
		/// </summary>
		[Register ("generateViewId", "()I", "")]
		public static unsafe int GenerateViewId ()
		{
			const string __id = "generateViewId.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		/// <summary>
		/// Sends a package name and a PackageManager to Java isPackageInstalled and returns its
		/// boolean.
		/// </summary>
		[Register ("isPackageInstalled", "(Ljava/lang/String;Landroid/content/pm/PackageManager;)Z", "")]
		public static unsafe bool IsPackageInstalled (string? packageName, global::Android.Content.PM.PackageManager? packageManager)
		{
			const string __id = "isPackageInstalled.(Ljava/lang/String;Landroid/content/pm/PackageManager;)Z";
			IntPtr native_packageName = JNIEnv.NewString (packageName);
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_packageName);
				__args [1] = new JniArgumentValue ((packageManager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) packageManager).Handle);
				// The Java boolean comes back as a C# bool with no conversion step. Only the
				// package-name string needs freeing afterwards.
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_packageName);
				// Keeps the PackageManager wrapper alive until Java has used its handle.
				global::System.GC.KeepAlive (packageManager);
			}
		}

	}
}
