/*
 * Binds the read-only Java Participant interface as two C# properties. getID returns a
 * java.lang.String, and getType returns the nested Java type Participant$ParticipantType.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Participant", "", "Norlavia.IParticipantInvoker")]
	public interface IParticipant : IJavaObject {
		string ID {
			[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler:Norlavia.IParticipantInvoker, Norlavia.Android")] get;
		}

		global::Norlavia.ParticipantParticipantType Type {
			[Register ("getType", "()Lcom/norlavia/sdk/interfaces/Participant$ParticipantType;", "GetGetTypeHandler:Norlavia.IParticipantInvoker, Norlavia.Android")] get;
		}

	}
}
