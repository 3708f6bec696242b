/*
 * Form that collects settings for a new lot: a lot type, a subtype, an additional property value
 * and a beautiful vista buffer, all exposed through public properties. OnLoad builds one radio
 * button per LotType value and resets both text boxes to 0. Choosing a radio stores its type and
 * rebuilds the subtype list. The text box handlers parse floats as the user types, and the subtype
 * is the combo box's selected index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Sims3.CSHost;
using Sims3.SimIFace;
using Sims3.Math;

namespace WorldBuilderCS
{
    public partial class NewLotInfoDialog : Form
    {
        Sims3.SimIFace.LotType mLotType;        
        float mLotAdditionalPropertyValue;
        float mBeautifulVistaBuf = 0.0f;
        uint mLotSubType;

        public NewLotInfoDialog()
        {
            InitializeComponent();
        }

        public Sims3.SimIFace.LotType LotType
        {
            get { return mLotType; }
            set { mLotType = value; }
        }        

        public float LotAdditionalPropertyValue
        {
            get { return mLotAdditionalPropertyValue; }
            set { mLotAdditionalPropertyValue = value; }
        }

        public float BeautifulVistaBuf
        {
            get { return mBeautifulVistaBuf; }
            set { mBeautifulVistaBuf = value; }
        }

        public UInt32 LotSubType
        {
            get { return mLotSubType; }
            set { mLotSubType = value; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                //Add the radio buttons
                Array values = Enum.GetValues(typeof(LotType));
                // Walks the LotType values by array bounds; index counts rows, so the buttons go
                // into column 0 of the table starting at row 1.
                int lower = values.GetLowerBound(0), upper = values.GetUpperBound(0), index = 0;
                for (int i = lower; i <= upper; ++i)
                {
                    RadioButton radio = new RadioButton();
                    radio.AutoEllipsis = true;
                    radio.AutoSize = true;

                    var element = values.GetValue(i);
                    string name = Enum.GetName(typeof(LotType), element);
                    radio.Text = WorldBuilderUtils.GetLocalizedString(kLotTypePrefix, name);
                    
                    // The enum value itself is kept in Tag so OnLotTypeChanged can read the type
                    // back without parsing the text.
                    radio.Tag = element;
                    if (i == lower)
                    {
                        // Set the default radio button
                        radio.Checked = true;                        
                    }
                    // The handler is attached after Checked is set, so the default check on the
                    // first button does not call OnLotTypeChanged and mLotType keeps its earlier
                    // value.
                    radio.CheckedChanged += OnLotTypeChanged;
                    this.mRadioButtonTable.Controls.Add(radio, 0, ++index);                    
                }

                // Do nothing extra for additional property since it is zero by default
                mLotAdditionalPropertyValue = 0.0f;
                mLotAdditionalPropertyValueTextBox.Text = mLotAdditionalPropertyValue.ToString();

                // Do nothing extra for additional property since it is zero by default
                mBeautifulVistaBuf = 0.0f;
                mBeautifulVistaBufTextBox.Text = mBeautifulVistaBuf.ToString();

                UpdateLotSubTypesList();
            }
            catch(System.ArgumentException ex)
            {
                // Any ArgumentException raised while the controls are built is shown to the user,
                // and the rest of OnLoad is skipped.
                MessageBox.Show(ex.Message);
            }
        }

        private void OnLotTypeChanged(object sender, EventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                // Every radio change rebuilds the subtype list, which also resets the subtype to
                // the first entry or to 0.
                mLotType = (Sims3.SimIFace.LotType)radioButton.Tag;
                UpdateLotSubTypesList();
            }
        }

        private void OnLotAdditionalPropertyValueChanged(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                float val = 0.0f;
                // Text that does not parse, such as an empty box or "1.5x", leaves the last valid
                // value in place.
                if (Single.TryParse(textBox.Text, out val))
                {
                    mLotAdditionalPropertyValue = val;
                }
            }
        }

        private void OnBeautifulVistaBufTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                float val = 0.0f;
                if (Single.TryParse(textBox.Text, out val))
                {
                    // Clamped to the range 0 to 100: "150" stores 100 and "-3" stores 0, while the
                    // box still shows what was typed.
                    mBeautifulVistaBuf = val;

                    // allow value between 0 and 100 (ends included)
                    if (mBeautifulVistaBuf < 0.0f)
                        mBeautifulVistaBuf = 0.0f;
                    else if (mBeautifulVistaBuf > 100.0f)
                        mBeautifulVistaBuf = 100.0f;
                }
            }
        }

        private void UpdateLotSubTypesList()
        {
            mSubTypeComboBox.Items.Clear();

            string[] listValues = null;
            // Only Residential and Commercial have subtype lists; any other lot type leaves
            // listValues null.
            switch (mLotType)
            {
                case Sims3.SimIFace.LotType.Residential:
                    listValues = WorldBuilderUtils.GetLocalizedEnumValues(typeof(Sims3.SimIFace.ResidentialLotSubType), kLotSubTypePrefix);
                    break;
                case Sims3.SimIFace.LotType.Commercial:
                    listValues = WorldBuilderUtils.GetLocalizedEnumValues(typeof(Sims3.SimIFace.CommercialLotSubType), kLotSubTypePrefix);
                    break;
            }

            if (listValues != null && listValues.Length > 0)
            {
                // After filling, the first entry is selected, which raises SelectedIndexChanged
                // and stores subtype 0.
                mSubTypeComboBox.Items.AddRange(listValues);

                // set the first element selected...
                mSubTypeComboBox.SelectedIndex = 0;
            }
            else
            {
                // Set directly because SubTypeSelectedIndexChanged ignores the -1 selection below
                // for these lot types.
                mLotSubType = 0;
                mSubTypeComboBox.SelectedIndex = -1;
            }

            mSubTypeComboBox.Enabled = (mSubTypeComboBox.Items.Count > 0);
        }

        private void SubTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            switch( mLotType )
            {
                case Sims3.SimIFace.LotType.Residential:
                case Sims3.SimIFace.LotType.Commercial:
                    // Only Residential and Commercial lots take the selected index as their
                    // subtype number; for other types the value set in UpdateLotSubTypesList
                    // stays.
                    LotSubType = (uint)mSubTypeComboBox.SelectedIndex;
                    break;
            }
        }

        private const string kLotTypePrefix = "kLotType_";
        private const string kLotSubTypePrefix = "kLotSubType_";
    }
}
