/*
 * Attaches a client-side validation behavior to any server control. CSS class names and a
 * web-service path and method are passed to that behavior through extender properties. During
 * pre-render, the first extender on a page registers one shared startup script. That script
 * declares page-wide counters and a submit flag, and installs its own function as the form's
 * onsubmit handler, which reads the counters.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using AjaxControlToolkit.Design;

namespace AjaxSet
{
    /// <summary>
    /// Design-time support for the extender; it adds nothing to the toolkit's base designer.
    /// </summary>
    internal class ValidatorDesigner : ExtenderControlBaseDesigner<ValidatorExtender>
    {
    }

    /// <summary>
    /// Can attach to any Control. The client behavior named in ClientScriptResource is loaded from
    /// the embedded script and receives the properties marked ExtenderControlProperty.
    /// </summary>
    [TargetControlType(typeof(Control))]
    [Designer(typeof(ValidatorDesigner))]
    [ClientScriptResource("AjaxSet.ValidatorBehavior", "AjaxSet.Validator.ValidatorBehavior.js")]
    public class ValidatorExtender : ExtenderControlBase
    {
        /// <summary>
        /// Each property below is stored through GetPropertyValue and SetPropertyValue under its
        /// own name, with an empty string as the default.
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        public string ErrorCssClass
        {
            get
            {
                return GetPropertyValue("ErrorCssClass", "");
            }
            set
            {
                SetPropertyValue("ErrorCssClass", value);
            }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        public string ServiceMethod
        {
            get
            {
                return GetPropertyValue("ServiceMethod", "");
            }
            set
            {
                SetPropertyValue("ServiceMethod", value);
            }
        }

        [TypeConverter(typeof(ServicePathConverter))]
        [UrlProperty]
        [ExtenderControlProperty]
        public string ServicePath
        {
            get
            {
                return GetPropertyValue("ServicePath", "");
            }
            set
            {
                SetPropertyValue("ServicePath", value);
            }
        }
        /// <summary>
        /// Designer serialization hook: ServicePath is written to markup only when ServiceMethod is
        /// non-empty, even if a path has been assigned.
        /// </summary>
        private bool ShouldSerializeServicePath()
        {
            return !string.IsNullOrEmpty(this.ServiceMethod);
        }

        [ExtenderControlProperty]
        [DefaultValue("")]
        public string UpdatingCssClass
        {
            get
            {
                return GetPropertyValue("UpdatingCssClass", "");
            }
            set
            {
                SetPropertyValue("UpdatingCssClass", value);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The fixed key means the script is registered once per page. All extenders on the
            // page then share one set of counters and one onsubmit handler.
            if (!Page.ClientScript.IsStartupScriptRegistered("ValidatorExtender"))
            {
                // While any extender reports work in progress, submit is refused. Once none are
                // pending, any invalid count or a failed WebForm_OnSubmit resets both counters and
                // blocks the submit. Otherwise, run as the form's own submit handler, it lets that
                // submit go on; run after the last answer, it clears onsubmit before theForm.submit(),
                // so the handler does not run a second time.
                string mockup = @"var __AtlasValidatorExtendersInProgress = 0;
var __AtlasValidatorExtendersInvalid = 0;
var __Submiting = false;

formSubmitMockup = function() {
  var originalSubmit = WebForm_OnSubmit();
  if (__AtlasValidatorExtendersInProgress <= 0) {
    if (__AtlasValidatorExtendersInvalid > 0 || !originalSubmit) {
      __AtlasValidatorExtendersInProgress = 0;
      __AtlasValidatorExtendersInvalid = 0;
      return false;
    } else if (this !== theForm) {
      theForm.onsubmit = null;
      theForm.submit();
    }
  } else {
    return false;
  }
}
theForm.onsubmit = formSubmitMockup;
";
                // Registered as a startup script, with script tags added because of the true flag,
                // so it runs inside the rendered form where theForm is already defined.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "ValidatorExtender", mockup, true);
            }
        }
    }
}
