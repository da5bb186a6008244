// Facebook friend invitations. The service end is a plain stand-in: there is no Facebook here;
// what remains is the PlayerPrefs key under which the invited friends are kept (saved to and
// restored from the cloud save).
namespace Alritix.AOM
{
	/// <summary>
	/// Keeps the list of friends the player invited.
	/// </summary>
	public class FBManager
	{
		#region Fields

		private static FBManager instance;

		/// <summary>
		/// PlayerPrefs key of the invited friends list.
		/// </summary>
		public readonly string PP_FB_INVITED_LIST = "PP_FB_INVITED_LIST";

		#endregion

		#region Singleton

		public static FBManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FBManager();
				}
				return instance;
			}
		}

		#endregion
	}
}
