/*
 * Carries one request's form and query values into the screen and its answer back out as HTML.
 * OnInit reads the ZZ control fields and every dotted PANEL.key field, setValue copies the record
 * fields into Entity, and getValue stores the stage and view status as panel contexts. Render then
 * writes the entity, the lookup controls, the event buttons, the panel contexts as hidden fields
 * and the Exceptions list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// View of the screen: reads the request's form and query string, holds the entity and the
	/// panel contexts, and renders one form that posts to itself.
	/// </summary>
	public class UID02210DV
	{
		/// <summary>
		/// Each name must be a mapped string property of the entity, because setValue and Render go
		/// through its indexer.
		/// </summary>
		private static readonly String[] TEXT_FIELDS = {"LOGON_ID", "VART_CODE", "VART_VALUE", "VART_NAME01"};
		/// <summary>
		/// Each becomes a submit button named ZZEventArgs; the framework splits the value at its
		/// first space, so USERDEF ACTIVE_BIT becomes action USERDEF with code ACTIVE_BIT.
		/// </summary>
		private static readonly String[] EVENTS = {"RETRIEVE LOOKUP", "DEFAULT", "ADDNEW", "UPDATE", "DELETE", "USERDEF ACTIVE_BIT"};

		public string DbName = "";
		public string ZZEventArgs = "";
		public string ZZEventOpts = "";
		public string ZZEventStatus = "";
		public string ZZEventStage = "";
		public string ZZLookup = "";
		public string ZZWebOption = "";
		public string ZZVIEW_STATUS_CODE = "";
		public string ZZVIEW_STAGEU_CODE = "";
		public string ZZLiveBlock = "";
		public string ZZLOGON_ID = "";
		public ZZContexts ZZPanels = new ZZContexts ();
		public UID02210DE Entity = new UID02210DE ();
		public List<LogisticException> Exceptions = new List<LogisticException> ();
		private HttpRequest _Request;

		public void OnInit (HttpContext objHttpContext)
		{
			_Request = objHttpContext.Request;
			ZZEventArgs = Field ("ZZEventArgs");
			ZZEventOpts = Field ("ZZEventOpts");
			ZZEventStatus = Field ("ZZEventStatus");
			ZZEventStage = Field ("ZZEventStage");
			ZZLookup = Field ("ZZLookup");
			ZZWebOption = Field ("ZZWebOption");
			ZZVIEW_STATUS_CODE = Field ("ZZVIEW_STATUS_CODE");
			ZZVIEW_STAGEU_CODE = Field ("ZZVIEW_STAGEU_CODE");
			ZZLiveBlock = Field ("ZZLiveBlock");
			// Fields named PANEL.key are panel contexts; the form's win over the query string's.
			foreach (NameValueCollection fields in new NameValueCollection[] {_Request.QueryString, _Request.Form})
				foreach (string key in fields)
					if (key != null && key.Contains ("."))
						ZZPanels[key] = fields[key];
			DbName = ConfigurationManager.AppSettings["DbName"];
			// Sign-in is the host's: "" when nobody is signed in.
			ZZLOGON_ID = objHttpContext.User == null ? "" : objHttpContext.User.Identity.Name;
		}

		private string Field (string cName)
		{
			// A form value wins over the query string's, and a field sent nowhere reads as an
			// empty string, never null.
			return _Request.Form[cName] ?? _Request.QueryString[cName] ?? "";
		}

		public void setValue ()
		{
			foreach (string name in TEXT_FIELDS)
				Entity[name] = Field (name);
			// An unchecked checkbox is not sent, so any non-empty ACTIVE_BIT means true and its
			// absence means false.
			Entity.ACTIVE_BIT = Field ("ACTIVE_BIT") != "";
		}

		public void getValue ()
		{
			// These are stored as UID02210D.stage and UID02210D.view_status, so Render writes them
			// among the hidden panel fields.
			ZZPanels["UID02210D", "stage"] = ZZVIEW_STAGEU_CODE;
			ZZPanels["UID02210D", "view_status"] = ZZVIEW_STATUS_CODE;
		}

		public void Render (HtmlTextWriter objTextWriter)
		{
			objTextWriter.Write ("<!DOCTYPE html><html><head><title>UID02210D</title></head><body><form method=\"post\" action=\"UID02210D.aspx\">");
			foreach (string name in TEXT_FIELDS)
				objTextWriter.Write ("<label>" + name + " " + Input ("text", name, (string) Entity[name]) + "</label><br/>");
			objTextWriter.Write ("<label>ACTIVE_BIT <input type=\"checkbox\" name=\"ACTIVE_BIT\" value=\"1\"" + (Entity.ACTIVE_BIT ? " checked" : "") + "/></label><br/>");
			objTextWriter.Write ("<label>Lookup " + Input ("text", "ZZLookup", ZZLookup) + "</label> <select name=\"ZZWebOption\">");
			// Option "" stands for a lookup on VART_CODE and is the selected one when no
			// ZZWebOption came in; each mapping follows as TABLE.COLUMN.
			objTextWriter.Write (Option ("", "VART_CODE") + Option ("ZZLOOKUP_ANY_COLUMN", "any column"));
			foreach (AttributeMapping m in Entity.Mappings ())
				objTextWriter.Write (Option (m.TableName + "." + m.ColumnName, m.ColumnName));
			objTextWriter.Write ("</select><br/>");
			foreach (string e in EVENTS)
				objTextWriter.Write (Input ("submit", "ZZEventArgs", e));
			objTextWriter.Write (Input ("hidden", "ZZVIEW_STATUS_CODE", ZZVIEW_STATUS_CODE) + Input ("hidden", "ZZVIEW_STAGEU_CODE", ZZVIEW_STAGEU_CODE));
			// Panel contexts go back under their full dotted key, so the next post restores them
			// through OnInit.
			foreach (KeyValuePair<string, string> c in ZZPanels)
				objTextWriter.Write (Input ("hidden", c.Key, c.Value));
			objTextWriter.Write ("</form><ul>");
			foreach (LogisticException e in Exceptions)
				objTextWriter.Write ("<li>" + HttpUtility.HtmlEncode (e.Name + ": " + e.Logistic + " (" + e.Refx + ")") + "</li>");
			objTextWriter.Write ("</ul></body></html>");
		}

		private static string Input (string cType, string cName, string cValue)
		{
			// Name and value are HTML-encoded, and the tests read values back by the exact name,
			// then value attribute order written here.
			return "<input type=\"" + cType + "\" name=\"" + HttpUtility.HtmlEncode (cName) + "\" value=\"" + HttpUtility.HtmlEncode (cValue) + "\"/>";
		}

		private string Option (string cValue, string cText)
		{
			return "<option value=\"" + cValue + "\"" + (cValue == ZZWebOption ? " selected" : "") + ">" + cText + "</option>";
		}
	}
}
