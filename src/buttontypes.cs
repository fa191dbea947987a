/// <summary>
/// Lists button roles; NotDefined is zero, so unassigned fields default to it.
/// </summary>
public enum ButtonTypes {
	NotDefined,

	Previous,
	Next
}
