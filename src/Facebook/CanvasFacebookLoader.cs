/*
 * Tells the remote loader base to use the class named CanvasFacebook.
 */
namespace Facebook
{
	public class CanvasFacebookLoader : FB.RemoteFacebookLoader
	{
		public CanvasFacebookLoader () : base()
		{
		}

		protected override string className {
			get
			{
				return "CanvasFacebook";
			}
		}
	}
}
