namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// A key with the text that a list shows for it.
	/// </summary>
	internal interface IKeyValuePair
	{
		string Key { get; }
		string Value { get; }
	}

	/// <summary>
	/// A key with the text that a list shows for it, such as a spyware id and its name in the
	/// ignore list.
	/// </summary>
	internal sealed class KeyValuePair : IKeyValuePair
	{
		private readonly string _key;
		private readonly string _value;

		public KeyValuePair(string key, string value)
		{
			_key = key;
			_value = value;
		}

		public string Key
		{
			get { return _key; }
		}

		public string Value
		{
			get { return _value; }
		}

		/// <summary>
		/// The value, which lists show and sort by.
		/// </summary>
		public override string ToString()
		{
			return _value;
		}
	}
}
