/*
 * Bridges one SDK result callback to an awaitable Task.
 */
using Norlavia;
using System.Threading.Tasks;

namespace Dementia.Messenger
{
	internal class NorlaviaResult : Java.Lang.Object, INorlaViaSdkResultListener
	{
		private TaskCompletionSource<NorlaviaError> mCompletionSource;

		public NorlaviaResult()
		{
			mCompletionSource = new TaskCompletionSource<NorlaviaError>();
		}

		void INorlaViaSdkResultListener.OnResult(INorlaViaSdkResult result)
		{
			// TaskCompletionSource.SetResult throws if it is called a second time. Each instance
			// therefore serves exactly one SDK request.
			mCompletionSource.SetResult(result.Result.Convert());
		}

		public Task<NorlaviaError> Task
		{
			get { return mCompletionSource.Task; }
		}
	}
}
