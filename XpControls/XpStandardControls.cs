using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A push button of the XP look; the forms use it as a plain Button.
	/// </summary>
	public class XpButton : Button
	{
	}

	/// <summary>
	/// A check box of the XP look; the forms use it as a plain CheckBox.
	/// </summary>
	public class XpCheckBox : CheckBox
	{
	}

	/// <summary>
	/// A radio button of the XP look; the forms use it as a plain RadioButton.
	/// </summary>
	public class XpRadioButton : RadioButton
	{
	}

	/// <summary>
	/// A text box of the XP look; the forms use it as a plain TextBox.
	/// </summary>
	public class XpTextBox : TextBox
	{
	}

	/// <summary>
	/// A group box of the XP look; the forms use it as a plain GroupBox.
	/// </summary>
	public class XpGroupBox : GroupBox
	{
	}

	/// <summary>
	/// A tab control of the XP look; the forms use it as a plain TabControl.
	/// </summary>
	public class XpTabControl : TabControl
	{
	}

	/// <summary>
	/// A checked list box of the XP look; the forms use it as a plain CheckedListBox.
	/// </summary>
	public class XpCheckedListBox : CheckedListBox
	{
	}
}
