/*
 * When the button is clicked, writes each item of the edit list into the text box as "text
 * (value)", one per line.
 */
namespace demo.TextEditList
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	public class _default: Page
	{
		#region Auto generated members

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.ScriptManager ScriptManager1;
		protected global::AjaxSet.TextEditList TextEditList1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox TextBox1;

		#endregion

		protected void Page_Load(object sender, EventArgs e)
		{}

		protected void Button1_Click(object sender, EventArgs e)
		{
			// Clearing first stops repeated clicks from appending to the earlier listing.
			TextBox1.Text = "";
			
			foreach( ListItem li in TextEditList1.Items )
				TextBox1.Text += li.Text +" ("+li.Value+")\r\n";
		}
	}
}
