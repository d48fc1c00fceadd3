/*
 * Supplies the Android implementation to the compiled loader by fetching an AndroidFacebook
 * component from FBComponentFactory.
 */
namespace Facebook
{
	public class AndroidFacebookLoader : FB.CompiledFacebookLoader
	{
		public AndroidFacebookLoader () : base()
		{
		}

		protected override IFacebook fb 
		{
			get
			{
				return FBComponentFactory.GetComponent<AndroidFacebook>();
			}
		}
	}
}
