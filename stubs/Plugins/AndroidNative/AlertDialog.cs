// Stands in for the native alert dialog: there is no screen or user here, so Show only logs the dialog and no button is ever pressed.
using System;
using UnityEngine;

public class AlertDialog
{
	private readonly string _title;
	private readonly string _message;

	public event Action onSubmit;

	private AlertDialog(string title, string message)
	{
		_title = title;
		_message = message;
	}

	public static AlertDialog GetAlertDialog(string title, string message, string submitText, string cancelText = null)
	{
		return new AlertDialog(title, message);
	}

	public void Show()
	{
		Debug.Log("AlertDialog: " + _title + " / " + _message);
	}
}
