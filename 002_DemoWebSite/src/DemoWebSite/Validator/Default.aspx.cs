/*
 * Shows both text boxes in a label on every load and offers two static web methods that page
 * script can call to check a value. Each method waits a moment, then returns an empty string when
 * the value passes or a message saying why it fails.
 */
namespace DemoWebSite.Validator
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.Services;
	using System.Web.Script.Services;
	using System.Threading;
	
	public class _default: Page
	{
		#region Auto generated members

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.ScriptManager ScriptManager1;
		protected global::AjaxSet.ValidatorExtender ValidatorExtender1;
		protected global::AjaxSet.ValidatorExtender ValidatorExtender2;
		protected System.Web.UI.WebControls.TextBox TestField;
		protected System.Web.UI.WebControls.RequiredFieldValidator TestValidator;
		protected System.Web.UI.WebControls.TextBox TestField2;
		protected System.Web.UI.WebControls.RegularExpressionValidator TestValidator2;
		protected System.Web.UI.WebControls.Button TestButton;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label messageLabel;

		#endregion

		protected void Page_Load(object sender, EventArgs e)
		{
			// HtmlEncode keeps typed text from being rendered as markup inside the label.
			messageLabel.Text = "TestField=" + Server.HtmlEncode(TestField.Text) + "<br/>" +
				"TestField2=" + Server.HtmlEncode(TestField2.Text);
		}

		[WebMethod]
		[ScriptMethod]
		public static string ServerValidate_1( string value, bool isValid )
		{
			Thread.Sleep(2000);

			// For example, "abc" has length 3 and gets the message, while "abcd" passes.
			if ( value.Length < 4 )
				return "This has to be longer than 3 characters";
			else
				return "";
		}

		[ScriptMethod]
		[WebMethod]
		public static string ServerValidate_2( string value, bool isValid )
		{
			Thread.Sleep(1000);
			int n = 0;
			// "12" parses and is at least 6, so it passes. "5" gets the greater-than message, and
			// "x" gets the number message.
			if ( !int.TryParse( value, out n ) )
				return "This has to be a number";

			if ( n < 6 )
				return "This has to be greater than 5";
			else
				return "";
		}
	}
}
