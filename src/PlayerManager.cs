/*
 * Static currency API over the shared player. Each Increase and Decrease wrapper calls
 * IncreaseCurrency, with decreases passing a negated amount. IncreaseCurrency changes the balance
 * and, on positive amounts, the lifetime totals. It then refreshes the HUD and dependent buttons,
 * saves, and optionally shows a dialog.
 */
using System;
using UnityEngine;

public class PlayerManager : Manager
{
    /// <summary>
    /// Raised with a null sender and empty args after each positive exp change.
    /// </summary>
    public static event EventHandler ExpGain;

    public static PlayerMonster GetPlayerMonsterByGroupId(int groupId)
    {
        return player.GetPlayerMonsterByGroupId(groupId);
    }

    public static void IncreaseExp(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.exp, amount, showDialog);
    }

    public static void DecreaseExp(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.exp, -amount, showDialog);
    }

    public static void IncreaseDust(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.dust, amount, showDialog);
    }

    public static void DecreaseDust(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.dust, -amount, showDialog);
    }

    public static void IncreaseDustThisAscension(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.dustThisAscension, amount, showDialog);
    }

    public static void IncreaseHardCurrency(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.hardCurrency, amount, showDialog);
    }

    public static void DecreaseHardCurrency(double amount, bool showDialog = false)
    {
        IncreaseCurrency(Currency.Currencies.hardCurrency, -amount, showDialog);
    }

    public static void IncreaseCurrency(Currency.Currencies key, double amount, bool showDialog = false)
    {
        // Kept when the key matches no case, and shown even then if showDialog is set.
        string message = "unknown message";

        switch (key)
        {
            case Currency.Currencies.exp:
                player.exp += amount;

                // Spending changes only the balance. For example, DecreaseExp(50) lowers exp by 50
                // and leaves both totals alone.
                if (amount > 0)
                {
                    player.totalExpGained += amount;
                    player.totalExpGainedThisAscension += amount;

                    ExpGain(null, EventArgs.Empty);
                }

                Hud.updateExpText(player.exp);
                // Hero buttons are rechecked because what the player can afford has changed.
                HeroesManager.CheckHeroItemButtons();

                message = Strings.GetReceivedExpText(amount);
                break;
            case Currency.Currencies.dust:
                player.dust += amount;

                if (amount > 0)
                {
                    player.totalDustGained += amount;
                }

                Hud.updateDustText(player.dust, player.dustThisAscension);
                BonusManager.CheckBonusItemButtons();
                message = Strings.GetReceivedDustText(amount);
                break;
            case Currency.Currencies.dustThisAscension:
                // This counter has no lifetime total and triggers no bonus button recheck.
                player.dustThisAscension += amount;
                Hud.updateDustText(player.dust, player.dustThisAscension);
                message = Strings.GetReceivedDustText(amount);
                break;
            case Currency.Currencies.hardCurrency:
                // Convert.ToInt32 rounds to nearest even, so 2.5 becomes 2 and 3.5 becomes 4. A
                // value outside the int range throws OverflowException.
                player.hardCurrency += Convert.ToInt32(amount);
                Hud.UpdateHardCurrencyText(player.hardCurrency);
                message = Strings.GetReceivedHardCurrencyText(Convert.ToInt32(amount));
                break;
            default:
                Log.Error("Unknown currency key: " + key);
                break;
        }

        // Saves after every change, including an unknown key.
        Manager.Save();

        if (showDialog)
        {
            DialogManager.ShowOneButtonDialog(string.Empty, message, null);
        }
    }
}
