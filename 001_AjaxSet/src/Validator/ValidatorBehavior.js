// The client side of ValidatorExtender: whenever the page validates, the validator's own check is
// followed by a call to ServiceMethod, and the form's submit waits for the answers. The counters
// and formSubmitMockup are declared by the startup script that ValidatorExtender registers.
Type.registerNamespace('AjaxSet');

AjaxSet.ValidatorBehavior = function(element) {
    AjaxSet.ValidatorBehavior.initializeBase(this, [element]);
    this._ErrorCssClass = '';
    this._ServiceMethod = '';
    this._ServicePath = '';
    this._UpdatingCssClass = '';
    this._evaluate = null;
    this._text = null;
    // The value and isValid of the last answer, and the answer: '' when valid, else the message.
    this._answered = null;
}

AjaxSet.ValidatorBehavior.prototype = {
    initialize: function() {
        AjaxSet.ValidatorBehavior.callBaseMethod(this, 'initialize');
        var validator = this.get_element();
        this._text = validator.innerHTML;
        this._evaluate = validator.evaluationfunction;
        validator.evaluationfunction = Function.createDelegate(this, this._validate);
    },

    dispose: function() {
        if (this._evaluate) {
            this.get_element().evaluationfunction = this._evaluate;
            this._evaluate = null;
        }
        AjaxSet.ValidatorBehavior.callBaseMethod(this, 'dispose');
    },

    _validate: function(validator) {
        var isValid = this._evaluate.call(window, validator);
        var value = ValidatorGetValue(validator.controltovalidate);
        var answered = this._answered;
        if (answered && answered.value === value && answered.isValid === isValid) {
            this._show(isValid, answered.message);
            return isValid && answered.message === '';
        }
        __AtlasValidatorExtendersInProgress++;
        __Submiting = true;
        Sys.UI.DomElement.addCssClass(this._getField(), this._UpdatingCssClass);
        var check = { value: value, isValid: isValid };
        var onAnswer = Function.createDelegate(this, this._onAnswer);
        Sys.Net.WebServiceProxy.invoke(this._ServicePath || window.location.pathname, this._ServiceMethod,
            false, check, onAnswer, function(error, context) { onAnswer(error.get_message(), context); }, check);
        return isValid;
    },

    _onAnswer: function(message, context) {
        this._answered = { value: context.value, isValid: context.isValid, message: message };
        Sys.UI.DomElement.removeCssClass(this._getField(), this._UpdatingCssClass);
        __AtlasValidatorExtendersInProgress--;
        this._show(context.isValid, message);
        if (__AtlasValidatorExtendersInProgress <= 0 && __Submiting) {
            __Submiting = false;
            formSubmitMockup();
        }
    },

    _show: function(isValid, message) {
        var validator = this.get_element();
        var valid = isValid && message === '';
        if (valid) {
            Sys.UI.DomElement.removeCssClass(this._getField(), this._ErrorCssClass);
            validator.innerHTML = this._text;
        }
        else {
            __AtlasValidatorExtendersInvalid++;
            Sys.UI.DomElement.addCssClass(this._getField(), this._ErrorCssClass);
            if (message) validator.textContent = message;
            else validator.innerHTML = this._text;
        }
        ValidatorUpdateDisplay(validator, valid);
    },

    _getField: function() {
        return $get(this.get_element().controltovalidate);
    },

    get_ErrorCssClass: function() { return this._ErrorCssClass; },
    set_ErrorCssClass: function(value) { this._ErrorCssClass = value; },
    get_ServiceMethod: function() { return this._ServiceMethod; },
    set_ServiceMethod: function(value) { this._ServiceMethod = value; },
    get_ServicePath: function() { return this._ServicePath; },
    set_ServicePath: function(value) { this._ServicePath = value; },
    get_UpdatingCssClass: function() { return this._UpdatingCssClass; },
    set_UpdatingCssClass: function(value) { this._UpdatingCssClass = value; }
}

AjaxSet.ValidatorBehavior.registerClass('AjaxSet.ValidatorBehavior', Sys.UI.Behavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
