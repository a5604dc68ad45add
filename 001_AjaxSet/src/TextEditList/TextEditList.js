// The client side of TextEditList: Delete and Add change the rendered table in the browser, and
// the fields left in it are what the next postback turns into Items.
Type.registerNamespace('AjaxSet');

AjaxSet.TextEditList = function(element) {
    AjaxSet.TextEditList.initializeBase(this, [element]);
    this._items = null;
    this._layout = null;
    this._deleteConfirm = null;
    this._isLinkButton = false;
    this._deleteButtonText = null;
    this._addButtonText = null;
    this._fieldCssClass = null;
    this._buttonCssClass = null;
    this._rowCssClass = null;
    this._newItemRowCssClass = null;
    this._maxLength = -1;
    this._clickHandler = null;
    this._addedRows = [];
}

AjaxSet.TextEditList.prototype = {
    initialize: function() {
        AjaxSet.TextEditList.callBaseMethod(this, 'initialize');
        this._clickHandler = Function.createDelegate(this, this._onClick);
        $addHandler(this.get_element(), 'click', this._clickHandler);
    },

    dispose: function() {
        if (this._clickHandler) {
            $removeHandler(this.get_element(), 'click', this._clickHandler);
            this._clickHandler = null;
        }
        AjaxSet.TextEditList.callBaseMethod(this, 'dispose');
    },

    _onClick: function(e) {
        var button = e.target;
        if (button.tagName !== 'A' && button.type !== 'submit') return;
        e.preventDefault();
        if (button.getAttribute('disabled')) return;
        var row = button.parentNode.parentNode;
        var addField = $get(this.get_element().id + '_addField');
        if (row === addField.parentNode.parentNode) {
            this._addRow(row, addField);
        }
        else if (!this._deleteConfirm || window.confirm(this._deleteConfirm)) {
            row.parentNode.removeChild(row);
            if (Array.remove(this._addedRows, row)) this._numberAddedRows(addField);
        }
    },

    _addRow: function(addRow, addField) {
        var row = document.createElement('tr');
        if (this._rowCssClass) row.className = this._rowCssClass;

        var cell = this._addCell(row, this._fieldCssClass);
        var field = document.createElement('input');
        field.type = 'text';
        field.value = addField.value;
        if (this._maxLength > 0) field.maxLength = this._maxLength;
        cell.appendChild(field);

        cell = this._addCell(row, this._buttonCssClass);
        var button;
        if (this._isLinkButton) {
            button = document.createElement('a');
            button.href = '#';
            button.appendChild(document.createTextNode(this._deleteButtonText));
        }
        else {
            button = document.createElement('input');
            button.type = 'submit';
            button.value = this._deleteButtonText;
        }
        cell.appendChild(button);

        addRow.parentNode.insertBefore(row, addRow);
        addField.value = '';
        this._addedRows.push(row);
        this._numberAddedRows(addField);
    },

    // Added rows are numbered on from the rendered ones (items ends with the add row's empty text),
    // without gaps: the server takes each index past its items as a new item, in order, and then
    // drops every item whose index is missing from the form.
    _numberAddedRows: function(addField) {
        var uniqueID = addField.name.substr(0, addField.name.length - '$addField'.length);
        for (var i = 0; i < this._addedRows.length; i++) {
            var index = this._items.length - 1 + i;
            var field = this._addedRows[i].cells[0].firstChild;
            var button = this._addedRows[i].cells[1].firstChild;
            field.name = uniqueID + '$' + index;
            field.id = this.get_element().id + '_' + index;
            button.id = uniqueID + '_delbtn_' + index;
            if (!this._isLinkButton) button.name = button.id;
        }
    },

    _addCell: function(row, cssClass) {
        var cell = document.createElement('td');
        if (cssClass) cell.className = cssClass;
        row.appendChild(cell);
        return cell;
    },

    get_items: function() { return this._items; },
    set_items: function(value) { this._items = value; },
    get_layout: function() { return this._layout; },
    set_layout: function(value) { this._layout = value; },
    get_deleteConfirm: function() { return this._deleteConfirm; },
    set_deleteConfirm: function(value) { this._deleteConfirm = value; },
    get_isLinkButton: function() { return this._isLinkButton; },
    set_isLinkButton: function(value) { this._isLinkButton = value; },
    get_deleteButtonText: function() { return this._deleteButtonText; },
    set_deleteButtonText: function(value) { this._deleteButtonText = value; },
    get_addButtonText: function() { return this._addButtonText; },
    set_addButtonText: function(value) { this._addButtonText = value; },
    get_fieldCssClass: function() { return this._fieldCssClass; },
    set_fieldCssClass: function(value) { this._fieldCssClass = value; },
    get_buttonCssClass: function() { return this._buttonCssClass; },
    set_buttonCssClass: function(value) { this._buttonCssClass = value; },
    get_rowCssClass: function() { return this._rowCssClass; },
    set_rowCssClass: function(value) { this._rowCssClass = value; },
    get_newItemRowCssClass: function() { return this._newItemRowCssClass; },
    set_newItemRowCssClass: function(value) { this._newItemRowCssClass = value; },
    get_maxLength: function() { return this._maxLength; },
    set_maxLength: function(value) { this._maxLength = value; }
}

AjaxSet.TextEditList.registerClass('AjaxSet.TextEditList', Sys.UI.Control);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
