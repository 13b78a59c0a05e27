using System;

namespace RegexTest
{
	/// <summary>
	/// The new-template dialog, asking the selected template's new name.
	/// </summary>
	public class UpdateItemForm : NewItemForm
	{
		public UpdateItemForm(string testString, string regularExpression) : base(testString, regularExpression)
		{
			this.Text = "Update Template";
			this._labelName.Text = "New Name";
		}

		/// <summary>
		/// The new name typed for the template.
		/// </summary>
		public string UpdatedName
		{
			get { return ItemName; }
		}
	}
}
