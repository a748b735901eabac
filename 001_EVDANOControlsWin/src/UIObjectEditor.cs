/*
 * Lets a property grid edit a value in a modal ObjectEditor dialog. GetEditStyle asks for the
 * modal style. EditValue shows the dialog through the editor service and returns the edited value,
 * or the incoming value if the dialog is not accepted.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
	///<summary>
	/// 编辑对象编辑器
	///</summary>
	public class UIObjectEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object objValue)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc != null)
				{
					// Any exception from building or showing the dialog is swallowed, so the
					// original value comes back unchanged.
					try
					{
						ObjectEditor editor = new ObjectEditor(objValue);

						if (edSvc.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
						{
							objValue = editor.EditValue;
						}
						editor.Dispose();
					}
					catch
					{
					}
				}
			}

			return objValue;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}

			return base.GetEditStyle(context);
		}

		private IWindowsFormsEditorService edSvc;
	}
}
