/*
 * Process-wide entry point to the SDK. It holds the shared client and one NorlaviaConference.
 * AuthorizeAsync and LoginAsync pass a NorlaviaResult to the SDK, await its callback and set
 * IsAuthenticated or IsLogedin to true on success. Neither flag is ever reset to false.
 */
using Norlavia;
using System.Threading.Tasks;

namespace Dementia.Messenger
{
	public class NorlaviaService : Java.Lang.Object
	{
		private static readonly NorlaviaService mInstance = new NorlaviaService();

		private readonly NorlaViaClient mClient;
		private readonly NorlaviaConference mConference;

		private bool mIsAuthenticated;
		private bool mIsLogedin;

		/// <summary>
		/// Creating the NorlaviaConference here also registers it as listener on the shared AVChat
		/// and audio controller.
		/// </summary>
		public NorlaviaService()
		{
			mClient = NorlaViaClient.SharedInstance();
			mConference = new NorlaviaConference();
		}

		public async Task<NorlaviaError> AuthorizeAsync(string applicationToken)
		{
			var result = new NorlaviaResult();
			mClient.AuthorizeClient(applicationToken, result);

			var error = await result.Task;
			if (error == NorlaviaError.Success)
				mIsAuthenticated = true;

			return error;
		}

		/// <summary>
		/// Uses the client's Account. Success is recorded whether or not AuthorizeAsync has
		/// succeeded before.
		/// </summary>
		public async Task<NorlaviaError> LoginAsync(string userId)
		{
			var result = new NorlaviaResult();
			mClient.Account.Login(userId, result);

			var error = await result.Task;
			if (error == NorlaviaError.Success)
				mIsLogedin = true;

			return error;
		}

		public static NorlaviaService Instance
		{
			get { return mInstance; }
		}

		public NorlaviaConference Conference
		{
			get { return mConference; }
		}

		public bool IsAuthenticated
		{
			get { return mIsAuthenticated; }
		}

		public bool IsLogedin
		{
			get { return mIsLogedin; }
		}
	}
}
