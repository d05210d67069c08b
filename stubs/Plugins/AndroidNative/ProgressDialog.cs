// Stands in for the native progress dialog: there is no screen here, so showing and dismissing it change nothing.
public class ProgressDialog
{
	public void Show()
	{
	}

	public void Dismiss()
	{
	}
}
