/*
 * An entity for one ZNVARTBM row: a logon id, a variable code, its value and name, and an active
 * flag, each mapped to a column by AttributeMapping. Properties without that attribute hold state
 * that is not mapped: a verification status, activity codes, an encoded key, security codes and
 * audit fields. Exceptions collects LogisticException objects, and UID02210DUI copies that list to
 * the view and treats an empty list as success.
 */
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	public class UID02210DE : EntityObject
	{
		#region Properties
		private string _LOGON_ID = "";
		/// <summary>
		/// LOGON_ID and VART_CODE together make up the record key that PK_DATA encodes and that the
		/// PICKUP branch of UID02210DUI.OnRetrieve fills in.
		/// </summary>
		[AttributeMapping (TableName="ZNVARTBM", ColumnName="LOGON_ID")] 
		public string LOGON_ID
		{
			get { return _LOGON_ID ;}
			set {
		_LOGON_ID =value;
				                }
		}
		private string _VART_CODE = "";
		[AttributeMapping (TableName="ZNVARTBM", ColumnName="VART_CODE")] 
		public string VART_CODE
		{
			get { return _VART_CODE ;}
			set {
		_VART_CODE =value;
				                }
		}
		private string _VART_VALUE = "";
		[AttributeMapping (TableName="ZNVARTBM", ColumnName="VART_VALUE")] 
		public string VART_VALUE
		{
			get { return _VART_VALUE ;}
			set {
		_VART_VALUE =value;
				                }
		}
		private string _VART_NAME01 = "";
		[AttributeMapping (TableName="ZNVARTBM", ColumnName="VART_NAME01")] 
		public string VART_NAME01
		{
			get { return _VART_NAME01 ;}
			set {
		_VART_NAME01 =value;
				                }
		}
		private bool _ACTIVE_BIT = false;
		[AttributeMapping (TableName="ZNVARTBM", ColumnName="ACTIVE_BIT")] 
		public bool ACTIVE_BIT
		{
			get { return _ACTIVE_BIT ;}
			set {
		_ACTIVE_BIT =value;
				                }
		}
		/// <summary>
		/// The list is a public field that starts empty and is never null on a new entity, so
		/// callers can read Count without checking for null.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException> ();

		#region Verification
		private string _DATA_ATVT_CODE= "";
		public string DATA_ATVT_CODE
		{
			get { return _DATA_ATVT_CODE ; }
			set { _DATA_ATVT_CODE = value;}
				
		}		
		/// <summary>
		/// Starts as "Unproven"; UID02210DUI only puts a retrieved entity into the view when this
		/// reads "Verified".
		/// </summary>
		private string _DATA_STATUS_CODE = "Unproven";
		public string DATA_STATUS_CODE
		{
			get { return _DATA_STATUS_CODE ; }
			set { _DATA_STATUS_CODE = value;}
				
		}
		#endregion
		#region Activity
		private string _ATVT_CODE= "";
		public string ATVT_CODE
		{
			get { return _ATVT_CODE ; }
			set { _ATVT_CODE = value;}
				
		}
		#endregion

		#region WFEncrypt
		private string _P_DATA="";
		public string P_DATA
		{
			get { return _P_DATA; }
			set { _P_DATA = value;}
		}

		/// <summary>
		/// Created with the entity, so the getter returns an object unless a caller sets it to
		/// null.
		/// </summary>
		private Wxf _Wxf = new Wxf();
		public Wxf Wxf
		{
			get { return _Wxf; }
			set { _Wxf= value;}
		}
		
		/// <summary>
		/// Each key part is Base64-encoded on its own and joined with '|'; for example, LOGON_ID
		/// "A" and VART_CODE "B" give Base64("LOGON_ID=A") + "|" + Base64("VART_CODE=B"), the same
		/// pattern the PICKUP branch parses with '|', '=' and Base64 decoding.
		/// </summary>
		public string PK_DATA
		{
			get {
				return ZZGeneral.Base64Encoder ("LOGON_ID="+LOGON_ID)+"|"+   ZZGeneral.Base64Encoder ("VART_CODE="+VART_CODE);}			
		}
		#endregion
		
		#region Security
		private string _USECURITY_CODE1 = "";
		public string USECURITY_CODE1
		{
			get { return _USECURITY_CODE1 ;}
			set {
		_USECURITY_CODE1 =value;
				                }
		}
		private string _USECURITY_CODE2 = "";
		public string USECURITY_CODE2
		{
			get { return _USECURITY_CODE2 ;}
			set {
		_USECURITY_CODE2 =value;
				                }
		}
		private string _USECURITY_CODE3 = "";
		public string USECURITY_CODE3
		{
			get { return _USECURITY_CODE3 ;}
			set {
		_USECURITY_CODE3 =value;
				                }
		}
		private string _USECURITY_CODE4 = "";
		public string USECURITY_CODE4
		{
			get { return _USECURITY_CODE4 ;}
			set {
		_USECURITY_CODE4 =value;
				                }
		}
		private string _USECURITY_CODE5 = "";
		public string USECURITY_CODE5
		{
			get { return _USECURITY_CODE5 ;}
			set {
		_USECURITY_CODE5 =value;
				                }
		}
		private string _USECURITY_CODE6 = "";
		public string USECURITY_CODE6
		{
			get { return _USECURITY_CODE6 ;}
			set {
		_USECURITY_CODE6 =value;
				                }
		}
		/// <summary>
		/// Unlike the other security fields, this defaults to 50 rather than to an empty value.
		/// </summary>
		private int _USECURITY_RIGHT = 50;
		public int USECURITY_RIGHT
		{
			get { return _USECURITY_RIGHT ;}
			set {
		_USECURITY_RIGHT =value;
				                }
		}
		#endregion
		#region General Properties
		/// <summary>
		/// The audit fields are plain strings with no column mapping, so any date formatting is
		/// left to whoever sets them.
		/// </summary>
		private string _UZADD_DATE = "";
		public string UZADD_DATE
		{
			get { return _UZADD_DATE ;}
			set {
		_UZADD_DATE =value;
				                }
		}
		private string _UZADD_USER = "";
		public string UZADD_USER
		{
			get { return _UZADD_USER ;}
			set {
		_UZADD_USER =value;
				                }
		}
		private string _UZCHG_DATE = "";
		public string UZCHG_DATE
		{
			get { return _UZCHG_DATE ;}
			set {
		_UZCHG_DATE =value;
				                }
		}
		private string _UZCHG_USER = "";
		public string UZCHG_USER
		{
			get { return _UZCHG_USER ;}
			set {
		_UZCHG_USER =value;
				                }
		}
		#endregion
		#endregion // Properties

	}
}
