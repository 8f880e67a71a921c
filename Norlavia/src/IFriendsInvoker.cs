/*
 * Lets Java code call into a managed implementation of IFriends, and lets a Java Friends object be
 * held in C# as IFriends. For each Java method, a static Get…Handler builds and caches a delegate
 * around a matching n_ method. That n_ method turns the raw JNI handles into the managed receiver,
 * a string where there is one, and a listener wrapper, then calls the IFriends method of the same
 * name. The constructor first checks the handle against the Friends class. It then keeps a global
 * reference to the object's runtime class until Dispose releases it.
 */
using System;
using System.Text;
using Java.Lang;
using Android.Runtime;
using System.Runtime.CompilerServices;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Friends", DoNotGenerateAcw=true)]
	internal partial class IFriendsInvoker : global::Java.Lang.Object, global::Norlavia.IFriends {
		// void acceptFriend (java.lang.String p0, com.norlavia.sdk.interfaces.norlaViaSdkResultListener p1)
		static Delegate cb_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Returns the delegate bound to Java's acceptFriend and builds it only while the static
		/// cache is still null. The cast to an Action with four IntPtr parameters must match
		/// n_AcceptFriend's parameters: JNI environment, receiver and two arguments.
		/// </summary>
		static Delegate GetAcceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			// CreateDelegate wraps the static n_ method so it can be called from Java. Holding it
			// in a static field keeps the delegate reachable, so the garbage collector cannot
			// reclaim it while Java may still call it.
			if (cb_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AcceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Entry point reached from Java. jnienv is the calling thread's JNI environment,
		/// native__this is the Java object, native_p0 is the string and native_p1 is the result
		/// listener. For example, a Java call acceptFriend(s, listener) arrives as these four
		/// handles and leaves as a single AcceptFriend(p0, p1) call on the managed object.
		/// </summary>
		static void n_AcceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Every handle here is read with DoNotTransfer because the references belong to the
			// Java caller's frame; taking ownership would release references the caller still
			// holds.
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string's characters into a managed string and leaves the Java
			// reference untouched.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Looks up or creates the managed wrapper for the listener, so the implementation can
			// report its outcome through INorlaViaSdkResultListener.
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			// The call goes through the interface, so whatever managed class implements IFriends
			// receives it.
			__this.AcceptFriend (p0, p1);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Resolved once when the type initializes; Validate checks every incoming handle against
		/// this Friends class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Friends");

		/// <summary>
		/// Reports the wrapped object's concrete runtime class, held in the instance field
		/// class_ref, rather than the interface class in java_class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IFriendsInvoker); }
		}

		/// <summary>
		/// Global reference to the Java object's concrete class, created in the constructor and
		/// released in Dispose. IntPtr.Zero means it has not been set yet or has already been
		/// released.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Resolves a raw handle to an IFriends object; transfer decides whether the caller's
		/// reference is taken over.
		/// </summary>
		public static new IFriends GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Norlavia.IFriends> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so an object that does not implement
		/// Friends throws InvalidCastException before any wrapper state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// The exception message names the object's actual Java class, which shows what was
			// passed in place of a Friends instance.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.Friends"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference before the base class releases the object handle
		/// itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing after the delete makes a repeated Dispose skip DeleteGlobalRef instead of
			// deleting the same reference twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Handle is already usable in this body because the base constructor has stored the
		/// validated reference.
		/// </summary>
		public IFriendsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is valid only within the current JNI
			// frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promoting it to a global reference keeps class_ref valid across later calls and
			// threads until Dispose.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is freed at once, since the global reference now keeps the class
			// reachable.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		IntPtr id_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Same lazy, cached delegate as for acceptFriend, here bound to n_BlockFriend; the four
		/// IntPtr parameters again cover environment, receiver, string and listener.
		/// </summary>
		static Delegate GetBlockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_BlockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Converts the receiver, string and listener handles without taking ownership and forwards
		/// them to BlockFriend.
		/// </summary>
		static void n_BlockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.BlockFriend (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for declineFriend on first request; later requests return
		/// the same object.
		/// </summary>
		static Delegate GetDeclineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DeclineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Same conversion as the other string-plus-listener callbacks, ending in DeclineFriend on
		/// the managed object.
		/// </summary>
		static void n_DeclineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DeclineFriend (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// fetch takes only a listener, so its delegate has three IntPtr parameters: environment,
		/// receiver and listener.
		/// </summary>
		static Delegate GetFetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// There is no string to convert; native_p0 is the result listener itself.
		/// </summary>
		static void n_Fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Fetch (p0);
		}
		#pragma warning restore 0169

		IntPtr id_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for fetchUserInfo, which takes a string and a result
		/// listener.
		/// </summary>
		static Delegate GetFetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_FetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// The string handle becomes p0 and the listener handle becomes p1 before FetchUserInfo is
		/// called.
		/// </summary>
		static void n_FetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.FetchUserInfo (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for friendRequest on first request.
		/// </summary>
		static Delegate GetFriendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_FriendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Forwards the converted string and result listener to FriendRequest.
		/// </summary>
		static void n_FriendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.FriendRequest (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for inviteByMail, again with four IntPtr parameters.
		/// </summary>
		static Delegate GetInviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_InviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Forwards the converted string and result listener to InviteByMail.
		/// </summary>
		static void n_InviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.InviteByMail (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// peopleIMayKnow takes only a listener, so this delegate has three IntPtr parameters, like
		/// fetch.
		/// </summary>
		static Delegate GetPeopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PeopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// native_p0 is the result listener; no string conversion takes place.
		/// </summary>
		static void n_PeopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PeopleIMayKnow (p0);
		}
		#pragma warning restore 0169

		IntPtr id_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for search, which takes a string and a result listener.
		/// </summary>
		static Delegate GetSearch_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Forwards the converted string and result listener to Search.
		/// </summary>
		static void n_Search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Search (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate cb_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_;
		#pragma warning disable 0169
		/// <summary>
		/// setListener takes a single argument of type FriendsListener, so its delegate has three
		/// IntPtr parameters.
		/// </summary>
		static Delegate GetSetListener_Lcom_norlavia_sdk_interfaces_FriendsListener_Handler ()
		{
			if (cb_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_ == null)
				cb_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_norlavia_sdk_interfaces_FriendsListener_);
			return cb_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_;
		}

		static void n_SetListener_Lcom_norlavia_sdk_interfaces_FriendsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped as IFriendsListener, a different type from the per-call
			// INorlaViaSdkResultListener used by the other callbacks.
			Norlavia.IFriendsListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IFriendsListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (p0);
		}
		#pragma warning restore 0169

		IntPtr id_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_;

		static Delegate cb_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the delegate for unblockFriend on first request.
		/// </summary>
		static Delegate GetUnblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_UnblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Forwards the converted string and result listener to UnblockFriend.
		/// </summary>
		static void n_UnblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriends __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriends> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.UnblockFriend (p0, p1);
		}
		#pragma warning restore 0169

		IntPtr id_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
	}
}
