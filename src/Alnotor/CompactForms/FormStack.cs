using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// Shows the program's forms over the owner form and reports each one that closes.
	/// </summary>
	public static class FormStack
	{
		private static readonly List<Form> stack = new List<Form>();

		/// <summary>
		/// The form that the others are shown over.
		/// </summary>
		public static Form OwnerForm;

		/// <summary>
		/// The values that the forms hand on to each other.
		/// </summary>
		public static Hashtable Session = new Hashtable();

		/// <summary>
		/// Raised after a form has closed and left the stack; the sender is the form.
		/// </summary>
		public static event EventHandler Closed;

		/// <summary>
		/// The number of forms shown and not yet closed.
		/// </summary>
		public static int StackCount
		{
			get { return stack.Count; }
		}

		public static void Show(Type formType)
		{
			Show(formType, true);
		}

		/// <summary>
		/// Creates a form of the type and shows it over the owner form. With visible false the
		/// form runs without being shown (its handle is made) and still raises Closed.
		/// </summary>
		public static void Show(Type formType, bool visible)
		{
			Form form = (Form)Activator.CreateInstance(formType);
			stack.Add(form);
			form.FormClosed += delegate
			{
				stack.Remove(form);
				if (Closed != null)
				{
					Closed(form, EventArgs.Empty);
				}
			};
			if (visible)
			{
				form.FormBorderStyle = FormBorderStyle.None;
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = OwnerForm.Bounds;
				form.Show(OwnerForm);
			}
			else
			{
				IntPtr handle = form.Handle;
			}
		}
	}
}
