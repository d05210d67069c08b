/// <summary>
/// ProvisionalDataのキー名 (the key is the member's name).
/// </summary>
public enum ProvisionalKeys
{
	ms_up_unit,
	pr_up_unit,
}
