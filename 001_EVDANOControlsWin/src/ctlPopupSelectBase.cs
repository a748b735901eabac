/*
 * Base for a text box with a button that lets the user pick an object from a popup selection form
 * and binds a value two-way through EditValue. The selection form comes from the subclass's
 * GetSelector, is created lazily on first use and disposed with the control; the button or the
 * Space key shows it, and its ItemSelected event writes SelectedItem back. Pressing Enter on typed
 * text instead runs a quick search through HandleRapidSelectItem. Two flags, allowSearchText and
 * allowFireTextChanged, are lowered while the control writes Text or binds values itself, so those
 * writes neither trigger a lookup nor clear the value; each such write raises them again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;


namespace EVDANO.Controls.Win
{
    [DefaultBindingProperty("EditValue")]
    [DefaultEvent("SelectionChanged")]
    public abstract class ctlPopupSelectBase : ctlButtonTextBox
    {
        /// <summary>
        /// BindingMode starts as Value, so by default EditValue assignments look up the matching
        /// item and show its text.
        /// </summary>
        public ctlPopupSelectBase()
        {            
            
            NullValue = null;
            
            this.BindingMode = PopupBindingMode.Value;
            this.TextChanged += new EventHandler(ctlPopupSelectBase_TextChanged);
            this.KeyDown += txt_KeyDown;
            this.GotFocus += new EventHandler(TxtGotFocus);

        }      

        /// <summary>
        /// Only hands the trimmed text to the OnKeyEnter hook; selection by Enter happens
        /// separately in the OnKeyDown override.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !string.IsNullOrEmpty(this.Text))
            {
                string filterString = this.Text.Trim();
                OnKeyEnter(filterString);       
            }
        }

        void TxtGotFocus(object sender, EventArgs e)
        {
            base.SelectAll();
        }

        /// <summary>
        /// Re-entry guard: if OnTextChange changes Text, the nested TextChanged event skips the
        /// hook instead of recursing.
        /// </summary>
        private bool updatting = false;
        void ctlPopupSelectBase_TextChanged(object sender, EventArgs e)
        {
            if (!updatting)
            {
                updatting = true;
                this.OnTextChange(this.Text);
                updatting = false;
            }
        }

        protected virtual void OnTextChange(string str)
        {
            
        }


        protected virtual void OnKeyEnter(string str)
        {
        }

        /// <summary>
        /// The popup opens only when the control is editable and enabled; focus comes back to the
        /// text box once the modal dialog closes.
        /// </summary>
        protected override void OnButtonClick()
        {
            base.OnButtonClick();

            if (!this.ReadOnly && this.Enabled)
            {
                ShowPopup();
                this.Focus();
            }            
        }      

        FormCollectionSelection _selectForm = null;
        /// <summary>
        /// Created on first access, and the three handlers are attached only then, so they are
        /// never attached twice.
        /// </summary>
        private FormCollectionSelection SelectForm
        {
            get
            {
                if (_selectForm == null)
                {
                    _selectForm = GetSelector();
                    _selectForm.Shown += new EventHandler(SelectionFormShown);
                    _selectForm.FilterBeforeShown += new EventHandler<PopupShownEventArgs>(m_Selector_FilterBeforeShown);
                    _selectForm.ItemSelected += new EventHandler<EventArgs>(m_Selector_ItemSelected);
                }

                return _selectForm;
            }
        }

        /// <summary>
        /// The selector made for this control goes with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _selectForm != null)
                _selectForm.Dispose();
            base.Dispose(disposing);
        }

        protected virtual void SelectionFormShown(object sender, EventArgs e)
        {
            
        }


        protected abstract FormCollectionSelection GetSelector();
        protected abstract void BindValueToUI(object selectedItem);

        /// <summary>
        /// Copies the form's selection, fills the UI through HandleBindValueToUI, puts the caret
        /// after the text and then raises SelectionChanged.
        /// </summary>
        void m_Selector_ItemSelected(object sender, EventArgs e)
        {           
            this.SelectedItem = SelectForm.SelectedItem;
            HandleBindValueToUI();
            this.Select(Text.Length, 0);

            OnSelectionChanged();
        }

        /// <summary>
        /// Backing value of EditValue; it holds NullValue whenever nothing is selected.
        /// </summary>
        object _val = null;
        private void m_Selector_FilterBeforeShown(object sender, PopupShownEventArgs e)
        {
            OnPopupShown(e);           
        }

        protected virtual void OnPopupShown(PopupShownEventArgs e)
        {
            if (this.PopupShown != null)
                this.PopupShown(this, e);
        }

        /// <summary>
        /// Hides the inherited DesignMode for code going through this type and reports false in
        /// every case.
        /// </summary>
        protected bool DesignMode
        {
            get { return false; }
        }

        protected virtual void OnBeforeShowPopup(FormCollectionSelection frm)
        {
        }

        /// <summary>
        /// RefreshDisplayData runs after the OnBeforeShowPopup hook, so a subclass can adjust the
        /// form before its data is refreshed.
        /// </summary>
        private void ShowPopup()
        {
            OnBeforeShowPopup(this.SelectForm);

            this.SelectForm.RefreshDisplayData();

            this.SelectForm.ShowDialog();
        }

        /// <summary>
        /// Both flags stay down while the subclass binds, so EditValue skips its lookup and Text
        /// changes do not clear the value; BindValueToUI can therefore set either without undoing
        /// the selection.
        /// </summary>
        private void HandleBindValueToUI()
        {
            allowSearchText = false;
            allowFireTextChanged = false;
            this.BindValueToUI(SelectedItem);
            allowSearchText = true;
            allowFireTextChanged = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            
            // Space opens the popup unless the control is read-only or disabled.
            if (e.KeyCode == Keys.Space)
            {
                if (this.ReadOnly || !this.Enabled)
                    return;

                ShowPopup();
            }            
            else if (e.KeyCode == Keys.Enter)
            {
                // Enter does nothing more once an item is selected; editing the text clears
                // SelectedItem in OnTextChanged, so a later Enter searches again.
                if (SelectedItem != null)
                    return;

                if (!string.IsNullOrEmpty(Text))
                {
                    object foundItem;
                    // E.g. Text "  abc " is searched as "abc". A match is selected and bound like
                    // a popup choice; no match clears value and text without raising
                    // SelectionChanged, since _val is already NullValue when OnTextChanged sees
                    // the empty text.
                    if (RapidSearchData(Text.Trim(), out foundItem))
                    {
                        if (this.SelectedItem == null)
                        {
                            this.SelectedItem = foundItem;                            
                            HandleBindValueToUI();
                            this.Select(Text.Length, 0);
                            OnSelectionChanged();
                        }
                    }
                    else
                    {
                        if (this.SelectedItem == null)
                        {
                            this.SelectedItem = null;
                            _val = NullValue;
                            this.Text = string.Empty;
                        }    
                    }

                    return;
                }
                else
                {
                    // Enter on empty text clears the selection and always raises SelectionChanged.
                    SelectedItem = null;
                    _val = NullValue;
                    this.Text = string.Empty;
                    OnSelectionChanged();
                }
            }
            
        }

       
        protected abstract object FindItemFromCollection(object val, ICollection allItems);
        protected abstract string GetItemDisplayText(object item);


        [DefaultValue(null)]
        [Bindable(true, BindingDirection.TwoWay)]
        public object EditValue
        {
            get
            {
                return _val;
            }
            set
            {
                // DBNull and null both become NullValue, so database nulls and plain nulls read
                // back the same.
                if (value == System.DBNull.Value || value == null)
                {
                    _val = NullValue;
                }
                else
                {
                    _val = value; 
                }

                // In Value mode the setter creates the selection form if needed, finds the item
                // for the new value in its data source and shows that item's text, or empty text
                // when none matches; allowFireTextChanged is lowered so this Text write does not
                // clear the value just set.
                if (this.BindingMode == PopupBindingMode.Value && this.allowSearchText)
                {
                    allowFireTextChanged = false;
                    SelectForm.InitDataSource();
                    SelectedItem = FindItemFromCollection(_val, _selectForm.DataSource);


                    if (SelectedItem != null)
                    {
                        this.Text = GetItemDisplayText(SelectedItem);
                    }
                    else
                    {
                        this.Text = string.Empty;
                    }

                    allowFireTextChanged = true;
                }
            }
        }

        private bool allowSearchText = true;
        private bool allowFireTextChanged = true;

        /// <summary>
        /// Redeclared only to carry designer and binding attributes; reads and writes go straight
        /// to the base Text.
        /// </summary>
        [DefaultValue("")]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }


        /// <summary>
        /// Only Value makes EditValue assignments update SelectedItem and Text; other modes store
        /// the value alone.
        /// </summary>
        [DefaultValue(typeof(PopupBindingMode), "Value")]
        public PopupBindingMode BindingMode
        {
            get;
            set;
        }


        /// <summary>
        /// Changed only inside this class: by a popup choice, an Enter search or an EditValue
        /// lookup, or cleared when the text changes.
        /// </summary>
        public object SelectedItem
        {
            get;
            private set;
        }

        public event EventHandler<EventArgs> SelectionChanged;
        protected virtual void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler<PopupShownEventArgs> PopupShown;        

        /// <summary>
        /// Last text seen, stored untrimmed after every change, even suppressed ones, so text the
        /// control writes itself becomes the baseline for judging user edits.
        /// </summary>
        string prevtext = string.Empty;
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            
            if (allowFireTextChanged)
            {
                // Clearing the text drops the value and raises SelectionChanged only if a value
                // was set.
                if (this.Text == string.Empty)
                {
                    if (_val != NullValue)
                    {
                        _val = NullValue;
                        SelectedItem = null;
                        OnSelectionChanged();
                    }
                }
                else if (this.Text.TrimEnd() != prevtext && _val != NullValue)
                {
                    // Reached when a value is set and the text changed by more than trailing
                    // whitespace; e.g. with prevtext "Apple", "Apple " equals it after TrimEnd and
                    // keeps the value, while "Appl" clears it.
                    allowFireTextChanged = false;
                    this.allowSearchText = false;
                    _val = NullValue;
                    SelectedItem = null;
                    allowFireTextChanged = true;
                    this.allowSearchText = true;
                    OnSelectionChanged();
                }
            }

            prevtext = this.Text;
        }
              
        /// <summary>
        /// The default finds nothing, so without an override Enter on typed text clears it.
        /// </summary>
        protected virtual bool HandleRapidSelectItem(string filterString, ICollection allItems, out object selectedItem)
        {
            selectedItem = null;
            return false;
        }

        /// <summary>
        /// Initializes the selector's data source before searching, the same step EditValue takes
        /// before its lookup.
        /// </summary>
        protected bool RapidSearchData(string filterString, out object selectedItem)
        {
            SelectForm.InitDataSource();
            return HandleRapidSelectItem(filterString, _selectForm.DataSource, out selectedItem);
        }



        /// <summary>
        /// The value EditValue reports when nothing is selected; the constructor sets it to null.
        /// </summary>
        [DefaultValue(null)]
        public object NullValue
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Passed to PopupShown handlers when the selection form raises FilterBeforeShown;
    /// OriginDataSource is fixed at construction, and NewDataSource is left for handlers to set.
    /// </summary>
    public class PopupShownEventArgs : EventArgs
    {
        public ICollection OriginDataSource
        {
            get;
            private set;
        }

        public ICollection NewDataSource
        {
            get;
            set;
        }

        public PopupShownEventArgs(ICollection originDataSource)
        {
            OriginDataSource = originDataSource;
        }
    }
}
