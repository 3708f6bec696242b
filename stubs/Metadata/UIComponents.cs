// Replacement for the maker's metadata UI components (Sims3.Metadata.UIComponents: LocalizedStringUIEditor,
// WBLocalizedStringDescriptor): edit a localized string's text in the property grid and store it under its key.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Sims3.LDAL;

namespace Sims3.Metadata.UIComponents
{
    /// <summary>Property-grid editor of a LocalizedString: a dialog with the text to change.</summary>
    public class LocalizedStringUIEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            LocalizedString old = value as LocalizedString ?? new LocalizedString();
            IWindowsFormsEditorService service = provider == null ? null
                : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            using (Form form = new Form())
            {
                TextBox text = new TextBox { Text = old.StringText, Dock = DockStyle.Top };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = old.StringKey;
                form.Controls.Add(text);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.ClientSize = new System.Drawing.Size(400, text.Height + ok.Height);
                if (service.ShowDialog(form) != DialogResult.OK)
                {
                    return value;
                }
                return new LocalizedString { StringKey = old.StringKey, StringText = text.Text };
            }
        }
    }

    /// <summary>
    /// Descriptor of a LocalizedString property. Setting a text stores it in the string database under the
    /// string's key, or under Prefix when a new string is made.
    /// </summary>
    public class WBLocalizedStringDescriptor : SimplePropDesc
    {
        public struct Params
        {
            public string Name;
            public string DisplayName;
            public Attribute[] Attributes;
            public Type ComponentType;
            public Type PropertyType;
            public string Prefix;
            public bool CreateNew;
        }

        private Params mParams;

        public WBLocalizedStringDescriptor(Params p)
            : base(p.Name, p.DisplayName, p.Attributes, p.ComponentType, p.PropertyType)
        {
            mParams = p;
        }

        public override void SetValue(object component, object value)
        {
            LocalizedString str = value as LocalizedString;
            if (str != null)
            {
                if (mParams.CreateNew && string.IsNullOrEmpty(str.StringKey))
                {
                    str.StringKey = mParams.Prefix;
                }
                StringDataSource.Instance.SetString(str.StringKey, LocalizationDataCache.kLocale, str.StringText);
            }
            base.SetValue(component, value);
        }
    }
}
