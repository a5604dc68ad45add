/*
 * Renders a list of items as an editable table. Each item becomes a text field with a delete
 * button, and a placeholder item valued "NewItem" becomes a blank field with an add button; an
 * ASP.NET AJAX client script receives the item texts and display settings. One TextBox child is
 * reused for every row: its ID is switched to the row index both when it is registered for
 * postback and when it is rendered. FindControl routes every posted key under this control back
 * here. On postback, the Items getter first drops items whose field was not posted, then
 * LoadPostData updates changed texts and appends unknown indexes as new items.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxSet
{
    public class TextEditList : ListControl, INamingContainer, IPostBackDataHandler, IScriptControl
    {
        /// <summary>
        /// Enabled state, read once at the first row of each render and reused for every row's
        /// field and button.
        /// </summary>
        private bool _cachedIsEnabled;
        private TextBox _controlToRepeat;
        /// <summary>
        /// Set in OnPreRender; RenderContents uses it to register script descriptors, so rendering
        /// outside design mode relies on OnPreRender having run first.
        /// </summary>
        private ScriptManager sm;

        public TextEditList()
            : base()
        {
        }

        /// <summary>
        /// Backs the control style with a TableStyle kept in ViewState, matching the table element
        /// that RenderBeginTag writes.
        /// </summary>
        protected override Style CreateControlStyle()
        {
            return new TableStyle(ViewState);
        }

        /// <summary>
        /// Returns this control for any child id. The page therefore resolves posted keys such as
        /// UniqueID$3 to this control and calls its IPostBackDataHandler rather than the TextBox's.
        /// </summary>
        protected override Control FindControl(string id, int pathOffset)
        {
            return this;
        }

        protected virtual Style GetItemStyle(ListItemType itemType, int repeatIndex)
        {
            return null;
        }

        protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // The key is UniqueID, one separator character, then the field ID: with UniqueID
            // "list" and key "list$2", itemIndex is "2". The add row's key is skipped; any other
            // non-numeric suffix makes Int32.Parse throw.
            string itemIndex = postDataKey.Substring(UniqueID.Length + 1);
            if (itemIndex == "addField")
            {
                return false;
            }
            int index = Int32.Parse(itemIndex, CultureInfo.InvariantCulture);
            // Lets any pending data binding run before Items is indexed.
            EnsureDataBound();
            // An in-range index edits an existing item. An index at or beyond Items.Count is
            // appended as a new item, with the posted text and an empty value, and always returns
            // true.
            if (index >= 0 && index < Items.Count)
            {
                //  Editing an existing item
                //  Just check if the text has changed
                ListItem item = Items[index];
                // A disabled item keeps its text whatever was posted for it.
                if (!item.Enabled)
                {
                    return false;
                }

                string oldText = item.Text;

                string newText = postCollection[postDataKey];
                // Every changed text is stored, but only the first changed item in a request
                // returns true; later changes return false, so edits raise one change event.
                if ((oldText == null) || !oldText.Equals(newText))
                {
                    item.Text = newText;
                    if (!_hasNotifiedOfChange)
                    {
                        _hasNotifiedOfChange = true;
                        return true;
                    }
                }
            }
            else
            {
                //  Adding a new item
                Items.Add(new ListItem(postCollection[postDataKey], String.Empty));
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Called by the page for keys whose LoadPostData returned true; reports them as
        /// SelectedIndexChanged.
        /// </summary>
        protected virtual void RaisePostDataChangedEvent()
        {
            OnSelectedIndexChanged(EventArgs.Empty);
        }
        

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Outside design mode a ScriptManager must be on the page, and registering here lets
        /// RenderContents register descriptors later.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (!DesignMode)
            {
                sm = ScriptManager.GetCurrent(Page);

                if (sm == null)
                    throw new HttpException("A ScriptManager control must exist on the current page.");

                sm.RegisterScriptControl(this);
            }
            base.OnPreRender(e);
            // Copies the postback and validation settings to the shared TextBox so every rendered
            // field carries them.
            ControlToRepeat.AutoPostBack = AutoPostBack;
            ControlToRepeat.CausesValidation = CausesValidation;
            ControlToRepeat.ValidationGroup = ValidationGroup;
            // Register dummy children
            if (Page != null)
            {
                // A single TextBox is re-IDed as "0", "1", ... and registered each time, so every
                // rendered field's key reaches LoadPostData. The "NewItem" row renders as
                // "addField", so its index is not registered.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].Value == "NewItem") continue;
                    _controlToRepeat.ID = i.ToString(NumberFormatInfo.InvariantInfo);
                    Page.RegisterRequiresPostBack(_controlToRepeat);
                }
            }
        }

        /// <summary>
        /// Writes the control's attributes and style on the outer table element, which RenderEndTag
        /// closes.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!DesignMode)
                sm.RegisterScriptDescriptors(this);

            // With no items, nothing is written between the table tags.
            if (this.Items.Count > 0)
            {
                // The control's tab index is passed to the TextBox, and the control's own value is
                // zeroed while the rows render, then restored. If TabIndex was not dirty
                // beforehand, its dirty flag is cleared again so the temporary change is not saved
                // in view state.
                short savedTabIndex = this.TabIndex;
                bool restoreTabItemDirty = false;

                ControlToRepeat.TabIndex = savedTabIndex;

                if (savedTabIndex != 0)
                {
                    if (!ViewState.IsItemDirty("TabIndex"))
                    {
                        restoreTabItemDirty = true;
                    }
                    TabIndex = 0;
                }

                RenderTableLayout(writer);

                // Registers the control's UniqueID for event validation of posted values.
                if (Page != null) Page.ClientScript.RegisterForEventValidation(this.UniqueID);

                if (savedTabIndex != 0) TabIndex = savedTabIndex;
                if (restoreTabItemDirty) ViewState.SetItemDirty("TabIndex", false);
            }
        }

        protected void RenderTableLayout(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
            for (int i = 0; i < Items.Count; i++)
                RenderTableItem(Items[i], i, writer);
            writer.RenderEndTag(); // tbody
        }

        /// <summary>
        /// Every row is drawn with the same TextBox: its attributes are cleared, then its ID, text,
        /// enabled state and length are set for this item, so no attribute carries over from the
        /// previous row.
        /// </summary>
        protected virtual void RenderTableItem(ListItem item, int itemIndex, HtmlTextWriter writer)
        {
            // Preload enabled property for each field
            if (itemIndex == 0)
                _cachedIsEnabled = IsEnabled;

            // Render TR
            if (item.Value == "NewItem")
            {
                if (!String.IsNullOrEmpty(NewItemRowCssClass))
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, NewItemRowCssClass);
            }
            else
            {
            if (!String.IsNullOrEmpty(RowCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, RowCssClass);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // Render TD
            if (!String.IsNullOrEmpty(FieldCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, FieldCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            TextBox tb = ControlToRepeat;
            tb.Attributes.Clear();
            // The add row's field is named addField, which LoadPostData ignores. Other fields get
            // their item index, which is the suffix LoadPostData parses.
            if (item.Value == "NewItem")
                tb.ID = "addField";
            else
                tb.ID = itemIndex.ToString(NumberFormatInfo.InvariantInfo);
            tb.Text = item.Text;
            tb.Enabled = _cachedIsEnabled && item.Enabled;
            // MaxLength defaults to -1; only positive values reach the TextBox.
            if (MaxLength > 0)
                tb.MaxLength = MaxLength;
            tb.RenderControl(writer);
            writer.RenderEndTag(); // td

            // Render TD Button
            if (!String.IsNullOrEmpty(ButtonCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, ButtonCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // Exactly one button renders per row: an anchor with href "#" when LinkButton is true,
            // otherwise a Button. Both are built fresh and never added to Controls. Their IDs join
            // UniqueID with _addbtn, or with _delbtn_ and the index, as in list_delbtn_2.
            if (LinkButton)
            {
                System.Web.UI.HtmlControls.HtmlAnchor button =
                        new System.Web.UI.HtmlControls.HtmlAnchor();
                if (item.Value == "NewItem")
                {
                    button.InnerText = AddButtonText;
                    button.HRef = "#";
                    button.ID = this.UniqueID + "_addbtn";
                }
                else
                {
                    button.InnerText = DeleteButtonText;
                    button.HRef = "#";
                    button.ID = this.UniqueID + "_delbtn_" + itemIndex.ToString(NumberFormatInfo.InvariantInfo);
                }
                button.Disabled = !_cachedIsEnabled || !item.Enabled;
                button.RenderControl(writer);
            }
            if (!LinkButton)
            {
                System.Web.UI.WebControls.Button button =
                        new Button();
                if (item.Value == "NewItem")
                {
                    button.Text = AddButtonText;
                    button.ID = this.UniqueID + "_addbtn";
                }
                else
                {
                    button.Text = DeleteButtonText;
                    button.ID = this.UniqueID + "_delbtn_" + itemIndex.ToString(NumberFormatInfo.InvariantInfo);
                }
                button.Enabled = _cachedIsEnabled && item.Enabled;
                button.RenderControl(writer);
            }
            writer.RenderEndTag(); // td

            writer.RenderEndTag(); // tr
        }

        protected virtual bool HasFooter
        {
            get
            {
                return false;
            }
        }

        protected virtual bool HasHeader
        {
            get
            {
                return false;
            }
        }

        protected virtual bool HasSeparators
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 0 when Items is null, otherwise the item count, including the NewItem placeholder when
        /// it is present.
        /// </summary>
        protected virtual int RepeatedItemCount
        {
            get
            {
                if (Items == null)
                {
                    return 0;
                }
                return Items.Count;
            }
        }

        /// <summary>
        /// Kept in ViewState, with Table as the default; the setter accepts only Table and Flow.
        /// Rendering here always writes a table, and this value goes to the client script as text.
        /// </summary>
        public virtual RepeatLayout RepeatLayout
        {
            get
            {
                object o = ViewState["RepeatLayout"];
                if (o != null)
                    return (RepeatLayout)o;
                return RepeatLayout.Table; // Default to Table
            }
            set
            {
                if ((value < RepeatLayout.Table) || (value > RepeatLayout.Flow))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ViewState["RepeatLayout"] = value;
            }
        }

        /// <summary>
        /// This and the settings below each return a fixed default when ViewState has no entry, and
        /// each is sent to the client script in GetScriptDescriptors.
        /// </summary>
        public string DeleteConfirmMessage
        {
            get
            {
                if (ViewState["DeleteConfirmMessage"] == null) return "Delete?";
                return (string)ViewState["DeleteConfirmMessage"];
            }
            set
            {
                ViewState["DeleteConfirmMessage"] = value;
            }
        }

        public bool LinkButton
        {
            get
            {
                if (ViewState["LinkButton"] == null) return false;
                return (bool)ViewState["LinkButton"];
            }
            set
            {
                ViewState["LinkButton"] = value;
            }
        }

        public string DeleteButtonText
        {
            get
            {
                if (ViewState["DeleteButtonText"] == null) return "Delete";
                return (string)ViewState["DeleteButtonText"];
            }
            set
            {
                ViewState["DeleteButtonText"] = value;
            }
        }

        public string AddButtonText
        {
            get
            {
                if (ViewState["AddButtonText"] == null) return "Add";
                return (string)ViewState["AddButtonText"];
            }
            set
            {
                ViewState["AddButtonText"] = value;
            }
        } 

        public string FieldCssClass
        {
            get
            {
                if (ViewState["FieldCssClass"] == null) return String.Empty;
                return (string)ViewState["FieldCssClass"];
            }
            set
            {
                ViewState["FieldCssClass"] = value;
            }
        }

        public string ButtonCssClass
        {
            get
            {
                if (ViewState["ButtonCssClass"] == null) return String.Empty;
                return (string)ViewState["ButtonCssClass"];
            }
            set
            {
                ViewState["ButtonCssClass"] = value;
            }
        }

        public string RowCssClass
        {
            get
            {
                if (ViewState["RowCssClass"] == null) return String.Empty;
                return (string)ViewState["RowCssClass"];
            }
            set
            {
                ViewState["RowCssClass"] = value;
            }
        }

        public string NewItemRowCssClass
        {
            get
            {
                if (ViewState["NewItemRowCssClass"] == null) return String.Empty;
                return (string)ViewState["NewItemRowCssClass"];
            }
            set
            {
                ViewState["NewItemRowCssClass"] = value;
            }
        }

        /// <summary>
        /// -1 means no length limit is set on the fields.
        /// </summary>
        public int MaxLength
        {
            get
            {
                if (ViewState["MaxLength"] == null) return -1;
                return (int)ViewState["MaxLength"];
            }
            set
            {
                ViewState["MaxLength"] = value;
            }
        }

        /// <summary>
        /// Set by the first changed existing item in LoadPostData, so later edits in the same
        /// request return false.
        /// </summary>
        bool _hasNotifiedOfChange;

        public override ListItemCollection Items
        {
            get
            {
                ListItemCollection items = base.Items;
                // When there is a postback event with index out of range
                // the listControl will pass the data to it.
                // So the text in it is filled
                // then as new data delivered to the control
                // as the view state doesn't hold the additional item
                // the item will be left as it were.
                // to work it round we need to remove additional elements. manually
                if (Initialized)
                {
                    // Runs once per postback. Walking from the end keeps the lower indexes valid
                    // while items are removed: with three items where list$1 was not posted, only
                    // item 1 goes and items 0 and 2 remain. The NewItem placeholder is never
                    // removed here.
                    if (!_itemsProcessedAfterSubmit && Page != null && Page.IsPostBack)
                    {
                        for (int i = items.Count - 1; i >= 0; i--)
                        {
                            if (items[i].Value == "NewItem") continue;
                            string uid = this.UniqueID + "$" + i.ToString();
                            if (Page.Request != null)
                                if (Page.Request.Form[uid] == null) items.RemoveAt(i);
                        }
                        _itemsProcessedAfterSubmit = true;
                    }
                }
                else
                {
                    // Before initialization any NewItem entry is dropped, so the placeholder comes
                    // only from CreateChildControls.
                    if (items.FindByValue("NewItem") != null) items.Remove(items.FindByValue("NewItem"));
                }
                return items;
            }
        }

        /// <summary>
        /// Guards the pruning in Items so it happens once per request.
        /// </summary>
        bool _itemsProcessedAfterSubmit = false;

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            // It adds exactly one "NewItem" placeholder, which renders as the add row.
            if (Items.FindByValue("NewItem") == null) Items.Add(new ListItem(String.Empty, "NewItem"));
        }

        public override void DataBind()
        {
            base.DataBind();
        }

        /// <summary>
        /// Created on first use and added to Controls so its UniqueID falls under this naming
        /// container; OnPreRender and RenderTableItem both rewrite its ID for each row.
        /// </summary>
        private TextBox ControlToRepeat
        {
            get
            {
                if (_controlToRepeat == null)
                {
                    _controlToRepeat = new TextBox();
                    _controlToRepeat.EnableViewState = true;
                    Controls.Add(_controlToRepeat);
                    _controlToRepeat.CausesValidation = CausesValidation;
                    _controlToRepeat.ValidationGroup = ValidationGroup;
                }
                return _controlToRepeat;
            }
        }

        #region IPostBackDataHandler Members

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods, so subclasses
        /// can override those methods.
        /// </summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return LoadPostData(postDataKey, postCollection);
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            RaisePostDataChangedEvent();
        }

        #endregion

        #region IScriptControl Members

        /// <summary>
        /// Builds one descriptor for the client type AjaxSet.TextEditList, bound to ClientID. Item
        /// texts are sent in list order, including the placeholder: items "a" and "b" plus the
        /// NewItem row give ["a", "b", ""].
        /// </summary>
        protected virtual IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptControlDescriptor descriptor =
                new ScriptControlDescriptor("AjaxSet.TextEditList", this.ClientID);
            string[] items = new string[this.Items.Count];
            for (int i = 0; i < this.Items.Count; i++)
                items[i] = this.Items[i].Text;
            descriptor.AddProperty("items", items);
            descriptor.AddProperty("layout", RepeatLayout.ToString());
            descriptor.AddProperty("deleteConfirm", DeleteConfirmMessage);
            descriptor.AddProperty("isLinkButton", LinkButton);
            descriptor.AddProperty("deleteButtonText", DeleteButtonText);
            descriptor.AddProperty("addButtonText", AddButtonText);
            descriptor.AddProperty("fieldCssClass", FieldCssClass);
            descriptor.AddProperty("buttonCssClass", ButtonCssClass);
            descriptor.AddProperty("rowCssClass", RowCssClass);
            descriptor.AddProperty("newItemRowCssClass", NewItemRowCssClass);
            descriptor.AddProperty("maxLength", MaxLength);

            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// Points to the TextEditList.js script embedded in the AjaxSet assembly.
        /// </summary>
        protected virtual IEnumerable<ScriptReference> GetScriptReferences()
        {
            ScriptReference reference = new ScriptReference();
            reference.Assembly = "AjaxSet";
            reference.Name = "AjaxSet.TextEditList.TextEditList.js";

            return new ScriptReference[] { reference };
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            return GetScriptDescriptors();
        }

        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            return GetScriptReferences();
        }

        #endregion
    }
}
