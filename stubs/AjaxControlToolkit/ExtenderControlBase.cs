// Stand-in for AjaxControlToolkit, which no package registry here serves. It holds only what
// AjaxSet's ValidatorExtender uses: an extender whose [ExtenderControlProperty] properties, kept in
// view state, become the properties of the client behaviour named by its [ClientScriptResource],
// created on the target control, whose script comes from the extender's own assembly.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourcePath)
        {
            ComponentType = componentType;
            ResourcePath = resourcePath;
        }

        public string ComponentType { get; private set; }
        public string ResourcePath { get; private set; }
    }

    public class ServicePathConverter : StringConverter
    {
    }

    public abstract class ExtenderControlBase : ExtenderControl
    {
        protected V GetPropertyValue<V>(string propertyName, V nullValue)
        {
            object value = ViewState[propertyName];
            return value == null ? nullValue : (V)value;
        }

        protected void SetPropertyValue<V>(string propertyName, V value)
        {
            ViewState[propertyName] = value;
        }

        private ClientScriptResourceAttribute ClientScriptResource
        {
            get
            {
                return (ClientScriptResourceAttribute)Attribute.GetCustomAttribute(
                    GetType(), typeof(ClientScriptResourceAttribute));
            }
        }

        /// <summary>
        /// This stub sends each serializable [ExtenderControlProperty] property to the client under
        /// its server name and with its raw value. The real toolkit builds the descriptor through
        /// its ScriptObjectBuilder, which also honours attributes such as ClientPropertyName and
        /// element or ID references.
        /// </summary>
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            ScriptBehaviorDescriptor descriptor =
                new ScriptBehaviorDescriptor(ClientScriptResource.ComponentType, targetControl.ClientID);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                if (property.Attributes[typeof(ExtenderControlPropertyAttribute)] != null
                    && property.ShouldSerializeValue(this))
                    descriptor.AddProperty(property.Name, property.GetValue(this));
            }
            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            ScriptReference reference = new ScriptReference();
            reference.Assembly = GetType().Assembly.GetName().Name;
            reference.Name = ClientScriptResource.ResourcePath;
            return new ScriptReference[] { reference };
        }
    }
}

namespace AjaxControlToolkit.Design
{
    public class ExtenderControlBaseDesigner<T> : System.Web.UI.Design.ControlDesigner
        where T : ExtenderControlBase
    {
    }
}
