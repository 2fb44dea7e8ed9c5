/*
 * Answers tutorial questions by looking up Ftue data under a key built from the ascension count,
 * the level and the encounter number. A missing entry means no scripted encounter. onFTUEBoss
 * checks encounter 1 of the current level and also requires its type to be Boss.
 */
using UnityEngine;
using UnityEngine.UI;

public class FtueManager {
    public static bool onFTUElevel() {
        Ftue ftueData = GameDataManager.GetFtue().Get(
            GameDataManager.FTUEkey(PlayerModel.player.numTimesAscended,
            PlayerModel.player.level, PlayerModel.player.monsterNum));
        return ftueData != null;
    }

    public static bool onFTUEBoss() {
        Ftue ftueData = GameDataManager.GetFtue().Get(
            GameDataManager.FTUEkey(PlayerModel.player.numTimesAscended,
            PlayerModel.player.level, 1));
        return ftueData != null && ftueData.encounterType == encounterType.Boss;
    }

    public static Ftue getData(double ascendCount, int level, int encounterNumber) {
        return GameDataManager.GetFtue().Get(GameDataManager.FTUEkey(ascendCount, level, encounterNumber));
    }

    public static Ftue getCurrentData() {
        return GameDataManager.GetFtue().Get(
            GameDataManager.FTUEkey(PlayerModel.player.numTimesAscended,
            PlayerModel.player.level, PlayerModel.player.monsterNum));
    }
}
