/*
 * Holds the monster icon sprite atlas. Initialize loads it from Resources, and until then
 * GetMonsterAtlas returns null.
 */
using UnityEngine;
using UnityEngine.U2D;

public class IconManager
{
	private static SpriteAtlas monsterIcons = null;

	public IconManager()
	{
	}

	public static void Initialize()
	{
		monsterIcons = Resources.Load<SpriteAtlas>("Monsters/Atlases/Icons/hero list");
	}

	public static SpriteAtlas GetMonsterAtlas()
	{
		return monsterIcons;
	}
}
