// Stand-in for the Facebook SDK's platform callback interfaces (outside code, not available here): src's mobile
// handler interfaces extend them; the stand-in FB answers in-process, so they declare nothing of their own.
namespace Facebook.Unity {
	public interface IFacebookCallbackHandler {
	}

	public interface IFacebookResultHandler {
	}
}
