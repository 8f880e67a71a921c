/*
 * Status codes named NorlaviaError; Ok is 0 and every other member counts up from 1 in the listed
 * order, ending with Error at 35.
 */
namespace Dementia.Messenger
{
    //-------------------------------------------------------------------------
    public enum NorlaviaError
    {
        Ok,
        /// <summary>
        /// Success and SUCCESS are aliases of Ok, all 0; ToString on 0 may give any of the three
        /// names, so compare values, not names.
        /// </summary>
        Success = Ok,
        SUCCESS = Ok,
        /// <summary>
        /// Values follow position, so inserting or reordering members changes the number of every
        /// later code.
        /// </summary>
        AccessDenied,
        ActionNotPermitted,
        AlreadyInSession,
        AppIdNotValid,
        CameraIdNotValid,
        ClientIdNotValid,
        ConferenceIdNotValid,
        ConnectionTimeout,
        DeviceNotFound,
        DeviceNotInitialized,
        DisconnectedByPeer,
        DuplicateParticipantId,
        ExpiredToken,
        GroupQuotaExceeded,
        Held,
        InvalidOperation,
        InvalidParameter,
        InvalidPointer,
        InvalidToken,
        MethodNotImplemented,
        MicrophoneIdNotValid,
        NoAvs,
        NotAuthorized,
        NotEnoughMemory,
        NotInitialized,
        ParameterAlreadySet,
        ParticipantIdNotValid,
        PreviousOperationNotCompleted,
        Reconnecting,
        ResolutionNotSupported,
        ServerAddressNotValid,
        SpeakerIdNotValid,
        SSLCertificateVerificationFailed,
        VolumeNotValid,
        Error
    }
    //-------------------------------------------------------------------------
}
