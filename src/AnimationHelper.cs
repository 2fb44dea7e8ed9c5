using UnityEngine;

public class AnimationHelper
{
	// Shows the monster's sprite at its display scale, bosses at their largest
	public static void UpdateMonster(int monsterId)
	{
		Monster monster = GameDataManager.GetMonsters().Get(monsterId);
		MonsterDisplayData displayData = GameDataManager.MonsterDisplayData.Get(monsterId);
		float scale = Formulas.IsBossLevel(PlayerModel.player.level) ? displayData.maxScale : displayData.startingScale;

		GameObjectRef.MonsterImage.sprite = Resources.Load<Sprite>("Monsters/" + monster.internalName);
		GameObjectRef.MonsterImage.transform.localScale = new Vector3(scale, scale, 1);
	}
}
