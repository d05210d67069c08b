using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Base of data that tells listeners when a value changes: SetField stores the value and,
	 /// only when it differs from the old one, raises PropertyChanged under the given name.
	 /// </summary>
	 [Serializable]
	public abstract class NortifyBase : INotifyPropertyChanged
	{
		protected NortifyBase()
		{
		}

		 [field: NonSerialized]
		 public event PropertyChangedEventHandler PropertyChanged;

		 protected bool SetField<T>(ref T field, T value, string propertyName)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
			return true;
		}
	}

}
