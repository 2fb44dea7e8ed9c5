/*
 * Creates floating reward text through ScrollingText. One helper shows exp only at the default
 * spot, and another adds dust as a second blue line. The positioned helpers show exp, optionally
 * with coins in the same text block, at a given point. Exp and dust go through
 * Formulas.FormatValue, while coins are printed as a plain integer.
 */
using UnityEngine;

public class ScrollingTextManager
{
	public ScrollingTextManager()
	{

	}

	public static void InitScrollingText(double exp)
	{
		ScrollingText st1 = new ScrollingText();
		st1.SetText("+" + Formulas.FormatValue(exp) + " XP");
	}

	public static void InitScrollingText(double exp, double dust)
	{
		ScrollingText st1 = new ScrollingText();
		st1.SetText("+" + Formulas.FormatValue(exp) + " XP");

		ScrollingText st2 = new ScrollingText();
		st2.SetColor(GameConstants.color_dust_blue);
		st2.SetLocation(st2.GetX(), st2.GetY() - 70f);
		st2.SetText("+" + Formulas.FormatValue(dust) + " Mystic Dust");
	}

	public static void InitScrollingText(double exp, float x, float y)
	{
		ScrollingText st1 = new ScrollingText();
		st1.SetText("+" + Formulas.FormatValue(exp) + " XP");
		st1.SetLocation(x, y);
	}

	public static void InitScrollingText(double exp, int hardCurrency, float x, float y)
	{
		ScrollingText st1 = new ScrollingText();
		st1.SetText("+" + Formulas.FormatValue(exp) + " XP" + "\n+" + hardCurrency + " Coins" );
		st1.SetLocation(x, y);
	}
}
