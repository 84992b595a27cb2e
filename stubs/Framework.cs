// Stand-in for the Ixlelin.Framework screen framework (outside code that can't be had): the
// exception, event, action and utility types that the screen's controller, view and entity use.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
	/// <summary>
	/// A refusal by the business rules: Name says what was refused, Logistic why, Refx the value.
	/// </summary>
	public class LogisticException : Exception
	{
		public string Name;
		public string Logistic;
		public string Refx;

		public LogisticException (string cName, string cLogistic, string cRefx) : base (cLogistic)
		{
			Name = cName;
			Logistic = cLogistic;
			Refx = cRefx;
		}
	}

	public class Wxf
	{
	}
}

namespace Ixlelin.Framework.Business
{
	public class XEventArgs
	{
		public string UDEF_CODE = "";
		public string Events = "";
		public string STATUS_CODE = "";
		public string Sender = "";
		public Dictionary<string, string> Data = new Dictionary<string, string> ();
	}
}

namespace Ixlelin.Framework.UI
{
	/// <summary>
	/// Base of the screen controllers: Process dispatches ZZEventArgs, "ACTION" or "ACTION CODE".
	/// </summary>
	public class BaseAction
	{
		public StreamContext Trans;
		public string DbName = "";
		public string ZZEventArgs = "";
		public string ZZVIEW_STATUS_CODE = "";

		public virtual void OnInit (HttpContext objHttpContext) {}
		public virtual void Render (HtmlTextWriter objTextWriter) {}
		public virtual void OnRetrieve (string cDefined_Code) {}
		public virtual void OnDefault () {}
		public virtual void OnUpdate () {}
		public virtual void OnAddNew () {}
		public virtual void OnDelete () {}
		public virtual void OnUserDef (string cAction_Code, string cDefined_Code) {}

		public virtual void Process ()
		{
			string[] args = ZZEventArgs.Trim ().Split (new char[] {' '}, 2);
			string code = args.Length > 1 ? args[1].Trim () : "";
			switch (args[0])
			{
				case "": break;
				case "RETRIEVE": OnRetrieve (code); break;
				case "DEFAULT": OnDefault (); break;
				case "UPDATE": OnUpdate (); break;
				case "ADDNEW": OnAddNew (); break;
				case "DELETE": OnDelete (); break;
				default: OnUserDef (args[0], code); break;
			}
		}
	}

	public class WebLookup
	{
	}

	public class WebOption
	{
	}

	public class WebCellsPanel
	{
		public string VIEW_STATUS = "";
	}
}

namespace Ixlelin.Framework.Util
{
	public class ZZGeneral
	{
		public static string Base64Encoder (string cText)
		{
			return Convert.ToBase64String (Encoding.UTF8.GetBytes (cText));
		}
	}

	/// <summary>
	/// Splits a text on Separator into NAME=value pieces (split at the first Separatorb),
	/// each Base64-decoded first when DecodeBase64 is set.
	/// </summary>
	public class Spliter
	{
		public char Separator = '|';
		public char Separatorb = '=';
		public bool DecodeBase64 = false;
		private string _Text;
		private Dictionary<string, string> _Values = new Dictionary<string, string> ();

		public Spliter (string cText)
		{
			_Text = cText ?? "";
		}

		public void Split ()
		{
			foreach (string piece in _Text.Split (Separator))
			{
				string pair = DecodeBase64 ? Encoding.UTF8.GetString (Convert.FromBase64String (piece)) : piece;
				int i = pair.IndexOf (Separatorb);
				if (i >= 0)
					_Values[pair.Substring (0, i)] = pair.Substring (i + 1);
			}
		}

		public string this[string cName]
		{
			get { return _Values.ContainsKey (cName) ? _Values[cName] : ""; }
		}
	}

	public class ZZTrace
	{
		public static void Debug (string cFile, string cText)
		{
			Console.Error.WriteLine (cFile + " DEBUG " + cText);
		}

		public static void Error (string cFile, Exception objException)
		{
			Console.Error.WriteLine (cFile + " ERROR " + objException.ToString ().Replace ('\n', ' '));
		}
	}

	public class ZZCaptions
	{
	}

	/// <summary>
	/// The panel contexts of a page, keyed "PANEL.key"; an unset one reads "".
	/// </summary>
	public class ZZContexts : Dictionary<string, string>
	{
		public string this[string cPanel, string cKey]
		{
			get { return getVContexts (cPanel, cKey); }
			set { this[cPanel + "." + cKey] = value ?? ""; }
		}

		public string getVContexts (string cPanel, string cKey)
		{
			string value;
			return TryGetValue (cPanel + "." + cKey, out value) ? value : "";
		}
	}
}
