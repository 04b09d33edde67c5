/// <summary>
/// Ok, OKAY and Left share Yes's value, so only No compares different.
/// </summary>
public enum ModalClickType
{
	Yes,
	Ok = Yes,
	OKAY = Yes,
	Left = Yes,
	No
}
