/*
 * Identifies a game resource by its type and value strings and carries a quantity; equality and
 * hashing use only type and value, so two entries differing only in qty compare equal.
 */
using System;

[Serializable]
public class GameResource : IComparable
{
	public string type;
	[Obsolete("Facebook project backward compatibility, use value directly to ensure future evolutions")]
	public string valueS
	{
		get { return m_value; }
		set { m_value = value; }
	}
	
	/// <summary>
	/// A single backing field is shared by value and the obsolete valueS, and Unity serializes it
	/// through SerializeField.
	/// </summary>
	[UnityEngine.SerializeField]
	string m_value;
	public string value
	{
		get { return m_value; }
		set { m_value = value; }
	}
	public int qty;

	public GameResource(string _type = "", string _valueS = "", int _qty = 0)
	{
		type = _type;
		value = _valueS;
		qty = _qty;
	}

	/// <summary>
	/// Hashes "type:value", which matches Equals ignoring qty.
	/// </summary>
	public override int GetHashCode ()
	{
		return (type + ":" + value).GetHashCode ();
	}
	
	public override bool Equals(object obj)
	{
		GameResource p = obj as GameResource;
		if(p == null)
			return false;
		return Equals(p);
	}
	
	
	public bool Equals(GameResource other)
	{
		if (ReferenceEquals(this, other))
			return true;
		// Two distinct instances never match when the other's type or value is null, even if both
		// sides are null.
		if (other.type == null)
			return false;
		if (other.value == null)
			return false;
		if (other.type.Equals(type) && other.value.Equals (value))
				return true;
		return false;
	}
	
	/// <summary>
	/// Reports only equality: 0 when Equals holds and -1 otherwise, in either order.
	/// </summary>
	public int CompareTo(object obj)
	{
		return Equals(obj) ? 0 : -1;
	}
	
	public override string ToString ()
	{
		return string.Format ("{0} : {1} x {2}", type, value, qty);
	}
}
