/*
 * Binary operator kinds from ADD at 0; NOBINOPR, 15, follows the last real operator.
 */
namespace UniLua
{
	/// <summary>
	/// BinOpr
	/// </summary>
	public enum BinOpr
	{
		ADD = 0,
		SUB,
		MUL,
		DIV,
		MOD,
		POW,
		CONCAT,
		EQ,
		LT,
		LE,
		NE,
		GT,
		GE,
		AND,
		OR,
		NOBINOPR
	}

}
