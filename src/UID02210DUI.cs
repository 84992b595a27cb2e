/*
 * A page action for the UID02210D panel, linking the view object UID02210DV to the model
 * UID02210DM. OnInit must run first, because it copies the database name, event arguments, view
 * status and logon id from the view that Process and the model then use. Process opens a writable
 * StreamContext, gives it to the model, initializes the model and calls base.Process, rolling back
 * if an exception is raised and always closing the transaction. The event handlers pass the view's
 * entity to the model, commit only when the result has no exceptions, and always copy those
 * exceptions back to the view. Render has the view collect its values and then draw itself.
 */
using System;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
	public class UID02210DUI : BaseAction
	{
		/// <summary>
		/// Used as the source tag in every trace call and as the name in the LogisticException
		/// built for errors that are not logistic.
		/// </summary>
		private const String ZFILE_NAME = "UID02210DC";
		private const String IXLELIN_EDITION = "MIN";
		
		/// <summary>
		/// One instance is shared by OnRetrieve and OnUserDef, so keys written into Data by one
		/// event stay set when a later event runs on the same action.
		/// </summary>
		private XEventArgs _XEventArgs = new XEventArgs();
		private UID02210DM _UID02210DM = new UID02210DM();
		
		private WebLookup objWebLookup = new WebLookup();
		private WebOption objWebOption = new WebOption();
		private WebCellsPanel oWebCellsPanel = new WebCellsPanel();
		private ZZCaptions _Captions = new ZZCaptions();
		
		private UID02210DV _UID02210DV = new UID02210DV ();

		public UID02210DUI ()
		{
		}

		///<summary>
		///Class Methods
		///</summary>
		//========================================================================
		// - event code = RETRIEVE | RETRIEVE IncludedArchived
		//========================================================================
		public override void OnRetrieve (string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			
			// The view's own entity is changed in place to serve as the search key passed to
			// Retrieves.
			UID02210DE en_UID02210D = _UID02210DV.Entity;

			String lookup_columns;
			Spliter oSpliter;
			if (cDefined_Code == "LOOKUP") 
			{
				if (_UID02210DV.ZZWebOption != "") 
				{
					// When a specific column is chosen, the search text and the column name are
					// passed on as they are and saved in the panel state, so that ACTIVETAB can
					// restore them.
					if (_UID02210DV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN") {
						_XEventArgs.Data["LOOKUP_DATA"] = _UID02210DV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02210DV.ZZWebOption;
						
						_UID02210DV.ZZPanels["UID02210D", "lookup"] = _UID02210DV.ZZLookup;
						_UID02210DV.ZZPanels["UID02210D", "column"] = _UID02210DV.ZZWebOption;
					} else {
						lookup_columns = "";
// The built list starts with a separator:
// ";ZNVARTBM.LOGON_ID;ZNVARTBM.VART_CODE;ZNVARTBM.VART_VALUE;ZNVARTBM.VART_NAME01". The panel
// stores only the ZZLOOKUP_ANY_COLUMN marker, so the list is rebuilt on every lookup.
lookup_columns +=";ZNVARTBM.LOGON_ID";lookup_columns +=";ZNVARTBM.VART_CODE";lookup_columns +=";ZNVARTBM.VART_VALUE";lookup_columns +=";ZNVARTBM.VART_NAME01";
						_XEventArgs.Data["LOOKUP_DATA"] = _UID02210DV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = lookup_columns;
						
						_UID02210DV.ZZPanels["UID02210D", "lookup"] = _UID02210DV.ZZLookup;
						_UID02210DV.ZZPanels["UID02210D", "column"] = "ZZLOOKUP_ANY_COLUMN";						
					}
					
				} else {
					
					_XEventArgs.Data["LOOKUP_DATA"] = _UID02210DV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "VART_CODE";
					_UID02210DV.ZZPanels["UID02210D", "lookup"] = _UID02210DV.ZZLookup;
					// With no column option the search uses VART_CODE; the panel keeps the empty
					// column choice, so a later ACTIVETAB restores it into ZZWebOption.
					_UID02210DV.ZZPanels["UID02210D", "column"] = _UID02210DV.ZZWebOption;
				}
			} else if (cDefined_Code == "PICKUP") {
				// ZZEventOpts holds Base64-encoded name=value pairs separated by '|', the same
				// layout PK_DATA produces, and this fills the entity's two key fields from it.
				oSpliter = new Spliter(_UID02210DV.ZZEventOpts);
				oSpliter.Separator ='|';
				oSpliter.Separatorb = '=';
				oSpliter.DecodeBase64 = true;
				oSpliter.Split();
				en_UID02210D.LOGON_ID =(oSpliter["LOGON_ID"]);en_UID02210D.VART_CODE =(oSpliter["VART_CODE"]);
			} else if (cDefined_Code == "ACTIVETAB") {
				// Returning to the tab restores the lookup text, the column choice and the stage
				// that were saved under the "UID02210D" panel key.
				_UID02210DV.ZZLookup =_UID02210DV.ZZPanels["UID02210D", "lookup"];
				_UID02210DV.ZZWebOption =_UID02210DV.ZZPanels["UID02210D", "column"];
				_UID02210DV.ZZEventStage =_UID02210DV.ZZPanels["UID02210D", "stage"];
				
				oWebCellsPanel.VIEW_STATUS = _UID02210DV.ZZPanels.getVContexts("UID02210D", "view_status");
				en_UID02210D.LOGON_ID =_UID02210DV.ZZPanels["UID02210A", "XLOGON_ID"];
			}
			// This runs for every event code, so LOGON_ID always comes from panel UID02210A's
			// XLOGON_ID, and it replaces the value that PICKUP parsed from ZZEventOpts.
			en_UID02210D.LOGON_ID =_UID02210DV.ZZPanels["UID02210A", "XLOGON_ID"];
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE1 ");
			UID02210DE result = _UID02210DM.Retrieves (this._XEventArgs, en_UID02210D);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE );
			foreach (LogisticException e in result.Exceptions )
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions "+e.Name+ " - " + e.Logistic+ " - " + e.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " +result.Exceptions.Count);
			
			ZZTrace.Debug(ZFILE_NAME,result.LOGON_ID );
			ZZTrace.Debug(ZFILE_NAME,result.VART_CODE );
			// Both branches do the same thing: only a "Verified" result replaces the view's entity
			// and status. Otherwise the view keeps its previous entity, but the exceptions below
			// are still shown.
			if (cDefined_Code == "LOOKUP") 
			{
				if(result.DATA_STATUS_CODE == "Verified")
				{
					_UID02210DV.Entity  = result;
					_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
					_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
				}
			} 
			else 
			{
				// Tabs, Pickup
				if(result.DATA_STATUS_CODE == "Verified")
				{
					_UID02210DV.Entity  = result;
					_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
					_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
				}
			}
			// Exceptions are copied whatever the status, so a failed retrieve shows its errors
			// next to the entity that was displayed before.
			_UID02210DV.Exceptions = result.Exceptions;
		}

		//========================================================================
		// - event code = DEFAULT
		//========================================================================
		public override void OnDefault ()
		{
			// Commit is called only when the model reports no exceptions. Otherwise nothing is
			// committed here, and the view keeps its entity but receives the errors.
			UID02210DE result= _UID02210DM.Default(_UID02210DV.Entity);
			if (result.Exceptions.Count == 0)
			{
				this.Trans.Commit ();
				_UID02210DV.Entity = result;
				_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
				_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
			}

			_UID02210DV.Exceptions =  result.Exceptions;
		}

		//========================================================================
		// - event code = UPDATE
		//========================================================================
		public override void OnUpdate ()
		{
			UID02210DE result= _UID02210DM.Update (_UID02210DV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE );
			foreach (LogisticException e in result.Exceptions )
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions "+e.Name+ " - " + e.Logistic+ " - " + e.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " +result.Exceptions.Count);
				
			// The same rule applies here: commit and replace the view entity only when the list of
			// exceptions is empty.
			if ( result.Exceptions.Count== 0)
			{
				this.Trans.Commit ();
				_UID02210DV.Entity = result;
				_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
				_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
			}
			_UID02210DV.Exceptions =  result.Exceptions;
		}//public override void OnUpdate ()

		//========================================================================
		// - event code = ADDNEW
		//========================================================================
		public override void OnAddNew ()
		{
			UID02210DE result= _UID02210DM.AddNew (_UID02210DV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE );
			foreach (LogisticException e in result.Exceptions )
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions "+e.Name+ " - " + e.Logistic+ " - " + e.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " +result.Exceptions.Count);
				
			if ( result.Exceptions.Count== 0)
			{
				this.Trans.Commit ();
				_UID02210DV.Entity = result;
				_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
				_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
			}
			_UID02210DV.Exceptions =  result.Exceptions;
		}

		//========================================================================
		// - event code = DELETE
		//========================================================================
		public override void OnDelete ()
		{
			UID02210DE result= _UID02210DM.Delete(_UID02210DV.Entity);
			if (result.Exceptions.Count == 0)
			{
				this.Trans.Commit ();
				// "NEXT" matches none of the OnRetrieve branches, so only the common LOGON_ID
				// assignment runs before Retrieves is called with UDEF_CODE "NEXT". The view
				// entity changes only if that result is "Verified".
				OnRetrieve ("NEXT");
				_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
				_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
			}
			_UID02210DV.Exceptions =  result.Exceptions;
		}

		//========================================================================
		// - User Define Event as a result of user click
		//========================================================================
		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{

			_XEventArgs.UDEF_CODE = cDefined_Code;
			_XEventArgs.Events = cAction_Code;
			// The model receives the view's current status together with the action and defined
			// codes, and Sender names this panel.
			_XEventArgs.STATUS_CODE = _UID02210DV.ZZVIEW_STATUS_CODE;
			this._XEventArgs.Sender = "UID02210D";
			
			UID02210DE result= _UID02210DM.UserDefine(_XEventArgs,_UID02210DV.Entity);
			// Unlike the add, update, delete and default handlers, this one does not call Commit
			// when it succeeds.
			if (result.Exceptions.Count == 0)
			{
				_UID02210DV.Entity = result;
				_UID02210DV.ZZVIEW_STATUS_CODE = _UID02210DV.ZZEventStatus;
				_UID02210DV.ZZVIEW_STAGEU_CODE = _UID02210DV.ZZEventStage;
				
				ZZTrace.Debug(ZFILE_NAME,cAction_Code + "," + cDefined_Code);
			}
			_UID02210DV.Exceptions =  result.Exceptions;
		}

		/// <summary>
		/// Order matters here: the transaction must exist and be given to the model, along with
		/// ZZLiveBlock, before Initialize and base.Process use it.
		/// </summary>
		public override void Process ()
		{
			// Try this stuff.
			try
			{
			
				// Open the Database
				this.Trans = new StreamContext ( this.DbName );
				// Has it Write permission
				this.Trans.Writeable = true;
			
				// Hook to the Model class - with Stream Object Transaction
				this._UID02210DM.Trans = this.Trans;
				
				this._UID02210DM.ZZLiveBlock = this._UID02210DV.ZZLiveBlock;
			
				// Initialize the Component
				this._UID02210DM.Initialize ();
			
				// Super Call Method
				base.Process ();
				ZZTrace.Debug(ZFILE_NAME,"Process");
			}
			catch (LogisticException Lex)
			{
				// If exceptions are thrown
				this._UID02210DV.Exceptions.Add (Lex);
				// A LogisticException is added to the view's errors and then rolled back. A
				// failure during rollback is only traced, so the first error is still what the
				// view reports.
				ZZTrace.Error(ZFILE_NAME, Lex);
				try
				{
					this.Trans.RollBack ();
				}
				catch (Exception iEx)
				{
					// Exception
					ZZTrace.Error(ZFILE_NAME, iEx);
				}
			}
			catch (Exception Ex)
			{
				// Handle the exception, any grave problems and we roll back.
				ZZTrace.Error(ZFILE_NAME, Ex);
				// Non-logistic errors are shown too, so a failed change does not look saved.
				this._UID02210DV.Exceptions.Add (new LogisticException (ZFILE_NAME, Ex.Message, Ex.GetType ().Name));
				// Any failure during this rollback is ignored, so the error that was already
				// recorded stays the one shown to the user.
				try
				{
					this.Trans.RollBack ();
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				// Close the Transaction
				this.Trans.Close ();
				ZZTrace.Debug(ZFILE_NAME,"Finally");
			}
		}
		#region Page Presentation Logics
		///<summary>
		/// Constructor the Import Definir
		///</summary>
		//========================================================================	
		public override void OnInit (HttpContext objHttpContext)
		{
			// The view is initialized first, because the database name, event arguments, status
			// and logon id below are all read from it.
			_UID02210DV.OnInit (objHttpContext);
			base.DbName = this._UID02210DV.DbName;

			base.ZZEventArgs = this._UID02210DV.ZZEventArgs;
			base.ZZVIEW_STATUS_CODE = this._UID02210DV.ZZVIEW_STATUS_CODE;
			// V8 - Send the Session ID to Business Layer
			_UID02210DM.ZZLOGON_ID = 	this._UID02210DV.ZZLOGON_ID;
			
			// setValue runs last, after the action and the model have picked up the settings they
			// need from the view.
			_UID02210DV.setValue ();

		}

		///<summary>
		///Default Rendering Method.
		///Pass the Text Writer
		///Captions are directly forwarded
		///Context Information is prepared and assigned to View.ViewStates collection
		///Presentation logics for rendering is called in the VIEW
		///</summary>
		public override void Render (HtmlTextWriter objTextWriter)
		{
			// getValue prepares the view's values before the view writes its output.
			_UID02210DV.getValue ();
			
			_UID02210DV.Render (objTextWriter);
		}
		#endregion

	}
}
