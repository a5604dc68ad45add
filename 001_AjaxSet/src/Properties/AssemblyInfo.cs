using System.Web.UI;

[assembly: WebResource("AjaxSet.TextEditList.TextEditList.js", "text/javascript")]
[assembly: WebResource("AjaxSet.Validator.ValidatorBehavior.js", "text/javascript")]
