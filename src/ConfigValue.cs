using UnityEngine;

// A value from Config: the configured value when the key is set, else the default
public class ConfigValue<T>
{
	private bool hasValue;
	private T value;

	public ConfigValue(bool hasValue, T value)
	{
		this.hasValue = hasValue;
		this.value = value;
	}

	public bool HasValue
	{
		get { return hasValue; }
	}

	public T Value
	{
		get { return value; }
	}
}
