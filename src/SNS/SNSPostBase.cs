using System;
using UnityEngine;

namespace SNS {
	/// <summary>
	/// An invitation posted through another app: the message goes to the app's share address,
	/// opened on the device. onComplete runs once it is handed over.
	/// </summary>
	public abstract class SNSPostBase {
		public INVITATION_MODE invitationMode;
		public string invitationURL;

		/// <summary>Share address of the app for the message.</summary>
		protected abstract string ShareUrl(string message, string url);

		public void Post(string message, Action onComplete, Action<string> onError, string url)
		{
			try {
				Application.OpenURL(ShareUrl(message, url));
			} catch (Exception e) {
				onError(e.Message);
				return;
			}
			onComplete();
		}
	}

	public class WhatsApp : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return "whatsapp://send?text=" + Uri.EscapeDataString(message); }
	}

	public class Line : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return "line://msg/text/" + Uri.EscapeDataString(message); }
	}

	public class Facebook : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(url); }
	}

	public class Twitter : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(message); }
	}

	public class GoogleGift : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return url; }
	}

	public class Mail : SNSPostBase {
		protected override string ShareUrl(string message, string url) { return "mailto:?body=" + Uri.EscapeDataString(message); }
	}
}
