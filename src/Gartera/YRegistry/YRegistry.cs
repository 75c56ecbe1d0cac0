/*
 * Fields persisted through PlayerPrefs under the key name given to the constructor. Save writes
 * the current value. Load replaces it only when the key exists, so the default stays otherwise.
 * RegistryFieldInt starts at 0.
 */
using UnityEngine;

namespace Gartera.YRegistry {
public interface ISerializableField
{
	object field { get; set; }
	void Save();
	void Load();
}

public class BasicRegistryField : ISerializableField
{
	public object field
	{
		get { return _field; }
		set { _field = value; }
	}

	protected string _fieldName;
	protected object _field;
	
	protected BasicRegistryField(string __fieldName)
	{
		_fieldName = __fieldName;
		_field = new object();
	}

	public virtual void Save()
	{
	}
	
	public virtual void Load()
	{
	}
}

public class RegistryFieldInt : BasicRegistryField
{
	public RegistryFieldInt(string __fieldName) : base(__fieldName)
	{
		_field = 0;
	}

	public override void Save()
	{
		PlayerPrefs.SetInt(_fieldName, GetInt());
	}

	public override void Load()
	{
		if (PlayerPrefs.HasKey(_fieldName))
		{
			_field = PlayerPrefs.GetInt(_fieldName);
		}
	}
	
	public int GetInt()
	{
		// This unboxes the value, so it throws InvalidCastException if the setter stored anything
		// but an int.
		return (int)_field;
	}
}

}
