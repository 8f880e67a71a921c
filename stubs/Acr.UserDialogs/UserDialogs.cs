// Stand-in for Acr.UserDialogs: prints each dialog; confirm, prompt and action-sheet answers come from Answers, else cancel.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
	public enum InputType
	{
		Default,
		Email
	}

	public enum MaskType
	{
		Black
	}

	public class ConfirmConfig
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }
	}

	public class PromptResult
	{
		public bool Ok { get; set; }
		public string Text { get; set; }
	}

	public interface IUserDialogs
	{
		void Alert(string message, string title = null, string okText = null);
		Task AlertAsync(string message, string title = null, string okText = null);
		Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
		Task<bool> ConfirmAsync(ConfirmConfig config);
		Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);
		Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons);
		void ShowLoading(string title = null, MaskType? maskType = null);
		void HideLoading();
		void ShowError(string message, int timeoutMillis = 2000);
		void ShowSuccess(string message, int timeoutMillis = 2000);
	}

	public class UserDialogs : IUserDialogs
	{
		public static IUserDialogs Instance { get; set; } = new UserDialogs();

		// On Android the dialogs are shown over the top activity; here they are printed.
		public static void Init(Func<Android.App.Activity> pTopActivity)
		{
			Instance = new UserDialogs();
		}

		/// <summary>The user's next answers, in order: a bool for a confirm, the typed text for a prompt, the chosen button for an action sheet. Empty means cancel.</summary>
		public static readonly Queue<object> Answers = new Queue<object>();

		// The next of the user's answers, or null (cancel); the Forms platform stand-in's page dialogs take theirs here too.
		public static object NextAnswer()
		{
			lock (Answers)
				return Answers.Count > 0 ? Answers.Dequeue() : null;
		}

		public static void Print(string pKind, string pText)
		{
			Console.WriteLine("[dialog] " + pKind + ": " + pText);
		}

		public void Alert(string message, string title = null, string okText = null)
		{
			Print("alert", title + " | " + message);
		}

		public Task AlertAsync(string message, string title = null, string okText = null)
		{
			Alert(message, title, okText);
			return Task.CompletedTask;
		}

		public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
		{
			var lAnswer = NextAnswer() as bool? ?? false;
			Print("confirm", title + " | " + message + " -> " + (lAnswer ? okText : cancelText));
			return Task.FromResult(lAnswer);
		}

		public Task<bool> ConfirmAsync(ConfirmConfig config)
		{
			return ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText);
		}

		public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default)
		{
			var lText = NextAnswer() as string;
			Print("prompt", title + " | " + message + " -> " + (lText ?? cancelText));
			return Task.FromResult(new PromptResult { Ok = lText != null, Text = lText ?? string.Empty });
		}

		public Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons)
		{
			var lChoice = NextAnswer() as string ?? cancel;
			Print("action sheet", title + " [" + string.Join(", ", buttons) + "] -> " + lChoice);
			return Task.FromResult(lChoice);
		}

		public void ShowLoading(string title = null, MaskType? maskType = null)
		{
			Print("loading", title);
		}

		public void HideLoading()
		{
			Print("loading", "hidden");
		}

		public void ShowError(string message, int timeoutMillis = 2000)
		{
			Print("error", message);
		}

		public void ShowSuccess(string message, int timeoutMillis = 2000)
		{
			Print("success", message);
		}
	}
}
