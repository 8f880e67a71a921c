/*
 * Registers three Java package prefixes with the runtime's TypeManager, each paired with a lookup
 * function, so that Java class names in those packages resolve to managed wrapper types.
 * RegisterPackages pairs packages and lookups by array position. Each lookup builds its package's
 * mapping table on first call and resolves names through Lookup. Every table entry is a
 * "java/class/Name:Managed.Type" string, and Java nested classes written with $ map to managed
 * names in the forms shown.
 */
#pragma warning disable 1591

using System;

namespace Java.Interop {
	internal class __TypeRegistrations {
		/// <summary>
		/// One mapping table per package, null until that package's lookup first runs.
		/// </summary>
		static string[] package_com_norlavia_sdk_api_mappings;
		static string[] package_com_norlavia_sdk_api_ui_mappings;
		static string[] package_com_norlavia_sdk_interfaces_mappings;

		public static void RegisterPackages ()
		{
			// The index ties a package to its lookup, so packages and lookups must stay in the
			// same order. For example, index 1 pairs "com/norlavia/sdk/api/ui" with the ui lookup.
			string[] packages = new string [] {"com/norlavia/sdk/api","com/norlavia/sdk/api/ui","com/norlavia/sdk/interfaces"};		Converter<string, Type>[] lookups = new Converter<string, Type>[3];
				lookups [0] = new Converter<string, Type> (lookup_com_norlavia_sdk_api_package);
				lookups [1] = new Converter<string, Type> (lookup_com_norlavia_sdk_api_ui_package);
				lookups [2] = new Converter<string, Type> (lookup_com_norlavia_sdk_interfaces_package);
			TypeManager.RegisterPackages (packages, lookups);
		}

		/// <summary>
		/// LookupTypeMapping finds the managed type name listed for javaType in mappings. When the
		/// class is not listed it returns null, and so does this method. Type.GetType returns null
		/// when the name cannot be resolved.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType) {
			string type = TypeManager.LookupTypeMapping (mappings, javaType);
			if (type == null)
					return null;
			return Type.GetType (type);
		}

		static Type lookup_com_norlavia_sdk_api_package (string klass)
		{
			// The table is created once and then reused. For example,
			// "com/norlavia/sdk/api/AudioBufferPtr" resolves to the managed name
			// Norlavia.AudioBufferPtr, and AudioPlayer$AndroidAudioDevice resolves to
			// Norlavia.AudioPlayer/AndroidAudioDevice.
			if (package_com_norlavia_sdk_api_mappings == null) {
				package_com_norlavia_sdk_api_mappings = new string [] {
					"com/norlavia/sdk/api/AudioBufferPtr:Norlavia.AudioBufferPtr",
					"com/norlavia/sdk/api/AudioChannelPtr:Norlavia.AudioChannelPtr",
					"com/norlavia/sdk/api/AudioPlayer:Norlavia.AudioPlayer",
					"com/norlavia/sdk/api/AudioPlayer$AndroidAudioDevice:Norlavia.AudioPlayer/AndroidAudioDevice",
					"com/norlavia/sdk/api/AudioRecorder:Norlavia.AudioRecorder",
					"com/norlavia/sdk/api/GLPerformanceUtils:Norlavia.GLPerformanceUtils",
					"com/norlavia/sdk/api/InternalLoggerListener:Norlavia.InternalLoggerListener",
					"com/norlavia/sdk/api/JNIObject:Norlavia.JNIObject",
					"com/norlavia/sdk/api/LoggerListener$LogLevel:Norlavia.LoggerListenerLogLevel",
					"com/norlavia/sdk/api/LogObject:Norlavia.LogObject",
					"com/norlavia/sdk/api/LogSdk:Norlavia.LogSdk",
					"com/norlavia/sdk/api/Message:Norlavia.Message",
					"com/norlavia/sdk/api/NativeCrashManager:Norlavia.NativeCrashManager",
					"com/norlavia/sdk/api/norlaViaCamera:Norlavia.NorlaViaCamera",
					"com/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState:Norlavia.NorlaViaCamera/NorlaViaCameraState",
					"com/norlavia/sdk/api/norlaViaCameraPreviewSurfaceController:Norlavia.NorlaViaCameraPreviewSurfaceController",
					"com/norlavia/sdk/api/norlaViaClient:Norlavia.NorlaViaClient",
					"com/norlavia/sdk/api/norlaViaClientImpl:Norlavia.NorlaViaClientImpl",
					"com/norlavia/sdk/api/PushNotificationMessage:Norlavia.PushNotificationMessage",
					"com/norlavia/sdk/api/sdk_error:Norlavia.Sdk_error",
				};
			}
			return Lookup (package_com_norlavia_sdk_api_mappings, klass);
		}

		static Type lookup_com_norlavia_sdk_api_ui_package (string klass)
		{
			if (package_com_norlavia_sdk_api_ui_mappings == null) {
				// Holds only the two ui classes; VideoPanel$FittingMode maps to the nested managed
				// name Norlavia.VideoPanel/FittingMode.
				package_com_norlavia_sdk_api_ui_mappings = new string [] {
					"com/norlavia/sdk/api/ui/VideoPanel:Norlavia.VideoPanel",
					"com/norlavia/sdk/api/ui/VideoPanel$FittingMode:Norlavia.VideoPanel/FittingMode",
				};
			}
			return Lookup (package_com_norlavia_sdk_api_ui_mappings, klass);
		}

		static Type lookup_com_norlavia_sdk_interfaces_package (string klass)
		{
			if (package_com_norlavia_sdk_interfaces_mappings == null) {
				// Nested Java types here map to flattened managed names, so
				// AudioController$AudioRouteMode becomes Norlavia.AudioControllerAudioRouteMode
				// rather than a nested type.
				package_com_norlavia_sdk_interfaces_mappings = new string [] {
					"com/norlavia/sdk/interfaces/AudioController$AudioConfigKey:Norlavia.AudioControllerAudioConfigKey",
					"com/norlavia/sdk/interfaces/AudioController$AudioRouteMode:Norlavia.AudioControllerAudioRouteMode",
					"com/norlavia/sdk/interfaces/AudioControllerListener$AudioState:Norlavia.AudioControllerListenerAudioState",
					"com/norlavia/sdk/interfaces/AVChatListener$ConferenceState:Norlavia.AVChatListenerConferenceState",
					"com/norlavia/sdk/interfaces/ColorFormat:Norlavia.ColorFormat",
					"com/norlavia/sdk/interfaces/FriendsListener$FriendNegotation:Norlavia.FriendsListenerFriendNegotation",
					"com/norlavia/sdk/interfaces/FriendsListener$FriendPresence:Norlavia.FriendsListenerFriendPresence",
					"com/norlavia/sdk/interfaces/Messaging$ConnectivityState:Norlavia.MessagingConnectivityState",
					"com/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState:Norlavia.MessagingMessageAcknowledgeState",
					"com/norlavia/sdk/interfaces/Participant$ParticipantType:Norlavia.ParticipantParticipantType",
					"com/norlavia/sdk/interfaces/VideoController$ResolutionLevel:Norlavia.VideoControllerResolutionLevel",
					"com/norlavia/sdk/interfaces/VideoController$VideoConfigKey:Norlavia.VideoControllerVideoConfigKey",
					"com/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState:Norlavia.VideoControllerListenerRemoteVideoState",
				};
			}
			return Lookup (package_com_norlavia_sdk_interfaces_mappings, klass);
		}
	}
}

#pragma warning restore 1591
