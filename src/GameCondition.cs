/*
 * Tests an integer against the qty of a GameResource using a comparison operator string that
 * defaults to ">="; resource must be set before Test or ToString is called.
 */
using System;

[Serializable]
public class GameCondition
{
	
	public const string OR_OPERATOR = "OR";
	public const string AND_OPERATOR = "AND";
	
	public static string DEFAULT_OPERATOR = ">=";
	public GameResource resource;
	public string conditionOperator = DEFAULT_OPERATOR;
	
	/// <summary>
	/// Puts quantity on the left and resource.qty on the right, so with qty 3 and "&gt;", Test(4)
	/// is true and Test(3) is false; any unrecognised operator, including "OR" and "AND", returns
	/// false.
	/// </summary>
	public bool Test(int quantity) {
		switch (conditionOperator) {
		case ">":
			return quantity > resource.qty;
		case "<":
			return quantity < resource.qty;
		case ">=":
			return quantity >= resource.qty;
		case "<=":
			return quantity <= resource.qty;
		case "=":
			return quantity == resource.qty;
		case "!=":
			return quantity != resource.qty;
		default:
			return false;
		}
	}
	
	public override string ToString () {
		return resource.ToString() + conditionOperator;
	}
}
