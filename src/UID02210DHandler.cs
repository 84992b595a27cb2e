using System.Web;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// The start of the screen: web.config maps UID02210D.aspx to this handler, which runs the
	/// controller for the request.
	/// </summary>
	public class UID02210DHandler : IHttpHandler
	{
		public bool IsReusable
		{
			get { return false; }
		}

		public void ProcessRequest (HttpContext objHttpContext)
		{
			UID02210DUI objAction = new UID02210DUI ();
			objAction.OnInit (objHttpContext);
			objAction.Process ();
			objAction.Render (new HtmlTextWriter (objHttpContext.Response.Output));
		}
	}
}
