/*
 * Rolls a drop table. Initalize splits cloned entries into guaranteed drops and weighted drops,
 * and turns the weights into running totals. Each giveDrop call copies the guaranteed list, adds
 * weighted picks for each roll, and then applies the results: nested tables are rolled
 * recursively, currency is credited, monsters are caught and "nothing" entries are skipped. run
 * repeats this and joins the results.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;
public class DropTableManager {
    private int dropChanceTotal = 0;
    private DropTable dropTable;
    private List<DropTable.Drop> guaranteedDrops = new List<DropTable.Drop>();
    private List<DropTable.Drop> chanceDrops = new List<DropTable.Drop>();

    private DropTableManager(string internalName) {
        dropTable = GameDataManager.GetDropTables().Get(internalName);
        Initalize();
    }
    public DropTableManager(DropTable dt) {
        dropTable = dt;
        Initalize();
    }

    /// <summary>
    /// Each entry is cloned before its chance is rewritten. Currency with a positive chance is
    /// always dropped, and its chance is used as the amount. -1 marks any other guaranteed entry,
    /// and 0 or other negatives are ignored. Weighted example: chances 5, 3 and 2 become 5, 8 and
    /// 10.
    /// </summary>
    private void Initalize() {
        for (int i = 0; i < dropTable.drops.Length; i++) {
            DropTable.Drop drop = ObjectCopier.Clone<DropTable.Drop>(dropTable.drops[i]);
            if (drop.chance > 0) {
                if (drop.type == "Currency") {
                    guaranteedDrops.Add(drop);
                } else {
                    dropChanceTotal += drop.chance;
                    drop.chance = dropChanceTotal;
                    chanceDrops.Add(drop);
                }
            }
            else if (drop.chance == -1) {
                guaranteedDrops.Add(drop);
            }
        }
    }

    private List<DropTable.Drop>  giveDrop() {
        List<DropTable.Drop> dropped = ObjectCopier.Clone<List<DropTable.Drop>>(guaranteedDrops);
        for (int i = 0; i < dropTable.rollCount; i++) {
            // Random.Range with ints excludes the upper bound, so the roll is 1 to total.
            // Continuing the example, a roll of 6 falls in (5, 8] and picks the second entry. The
            // first entry takes 1 to 5, and the last takes anything above the second-to-last
            // total.
            int randomDrop = Random.Range(1, dropChanceTotal + 1);
            for (int count = 0; count < chanceDrops.Count; count++) {
                if (count == 0) {
                    if (randomDrop <= chanceDrops[count].chance) {
                        dropped.Add(chanceDrops[count]);
                    }
                } else if (count + 1 == chanceDrops.Count) {
                    if (randomDrop > chanceDrops[count - 1].chance) {
                        dropped.Add(chanceDrops[count]);
                    }
                } else if (randomDrop > chanceDrops[count - 1].chance && randomDrop <= chanceDrops[count].chance) {
                    dropped.Add(chanceDrops[count]);
                  }
            }
        }
        List<DropTable.Drop> returnVar = new List<DropTable.Drop>();
        for(int i = 0, count = dropped.Count; i < count; i++) {
            DropTable.Drop drop = dropped[i];
            if(drop.item.ToLower() == "nothing") continue;

            if (drop.type == "DropTable") {
                returnVar.AddRange(runDropTable(drop.item));
            }
            else if (drop.type == "Currency") {
                returnVar.Add(drop);
                // drop.chance is passed as the amount of currency credited.
                PlayerManager.IncreaseCurrency(drop.item.ToEnum<Currency.Currencies>(), drop.chance, true);
            }
            else if (drop.type == "Kupimon") {
                returnVar.Add(drop);
                PlayerMonsterManager.CatchMonster(drop.itemId, PlayerMonsterManager.CatchReason.Egg, true, false, false);
            }
            if (drop.type != "DropTable") {
                AnalyticsManager.LogDropCodeRedeem(this.dropTable, drop);
            }
        }

        return returnVar;
    }

    public List<DropTable.Drop> run(int runCount = 1) {
        List<DropTable.Drop> returnVar = new List<DropTable.Drop>();
        for(int i = 0; i < runCount; i++) {
            returnVar.AddRange(giveDrop());
        }
        return returnVar;
    }
    /// <summary>
    /// Looks the table up by internal name. Nested DropTable entries are rolled through this method
    /// too.
    /// </summary>
    public static List<DropTable.Drop> runDropTable(string internalName, int runCount = 1) {
        DropTableManager dropTableManager = new DropTableManager(internalName);
        return dropTableManager.run(runCount);
    }
}
