/*
 * Fills the hero detail dialog for one monster group: the current form's name, an image per
 * evolution stage, its evolution tokens as a damage bonus, a close button and the group's upgrade
 * buttons. Group 0 gets a reduced layout with a placeholder icon and no token panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroInfoDialog : Dialog {

	public HeroInfoDialog(int monsterGroupId) {
  	SetComponents(monsterGroupId);
  }

  public override GameObject Instantiate() {
  	return Object.Instantiate(GameObjectRef.HeroInfoDialog) as GameObject;
  }

  public void SetComponents(int monsterGroupId) {
  	PlayerMonster monster = PlayerManager.GetPlayerMonsterByGroupId(monsterGroupId);
  	Monster currentForm = GameDataManager.GetMonsterByGroupIdEvolutionForm(monster.groupId, monster.evolutionForm);
		
		// The evolution level is omitted for the monster with id 0 and for form 3, the last of the
		// three stage slots this dialog has.
		if (currentForm.id == 0 || currentForm.evolutionForm == 3) {
			dialog.transform.Find("Monster Name").GetComponent<Text>().text = currentForm.name;
		} else {
			dialog.transform.Find("Monster Name").GetComponent<Text>().text = currentForm.name + "\n(Evolves at level " + currentForm.getEvolutionLevel() + ")";
		}

  	// reset captured monsters and show locked monster
  	if (monsterGroupId == 0) {
  		dialog.transform.Find("Monster Panel/Monster Image Stage 1").gameObject.SetActive(false);
  		dialog.transform.Find("Monster Panel/Monster Image Stage 3").gameObject.SetActive(false);
			Image monsterImage = dialog.transform.Find("Monster Panel/Monster Image Stage 2").GetComponent<Image>();
			monsterImage.sprite = Resources.Load<Sprite>("Icons/Damage");
			monsterImage.color = GameConstants.color_white;
  	} else {
  		// Each monster of the group writes its sprite into the stage slot matching its evolution
  		// form; forms up to the current one turn white, while later forms keep the prefab's color.
  		foreach(var monsterIter in GameDataManager.GetMonstersInGroup(monsterGroupId).GetEnumerator())
			{
				Monster m = monsterIter.Value;
				Image monsterImage = dialog.transform.Find("Monster Panel/Monster Image Stage " + m.evolutionForm).GetComponent<Image>();
				monsterImage.sprite = IconManager.GetMonsterAtlas().GetSprite(m.internalName);

				// show captured monsters
				if (m.evolutionForm <= currentForm.evolutionForm) {
					monsterImage.color = GameConstants.color_white;
				}
			}
  	}
  	
  	// show correct candy
  	if (monsterGroupId != 0) {
			// Each token adds 20 percent, so 3 tokens give a 60 percent figure; with 0 tokens only
			// the token count is shown.
			var percent = Formulas.FormatValue(monster.evolutionTokens * 20);
			if (monster.evolutionTokens > 0) {
		dialog.transform.Find("Candy Panel/Candy Text").GetComponent<Text>().text = Formulas.FormatValue(monster.evolutionTokens) + " (+" + percent  + "% dps)";
			} else {
				dialog.transform.Find("Candy Panel/Candy Text").GetComponent<Text>().text = Formulas.FormatValue(monster.evolutionTokens);
			}
		} else {
			dialog.transform.Find("Candy Panel").gameObject.SetActive(false);
		}

  	dialog.transform.Find("Button Panel/Button").GetComponent<Button>().onClick.AddListener(CloseDialog);

  	// Upgrade buttons are built inside the dialog's scroll list for the current form's group.
  	UpgradeManager.InitializeUpgradeButtons(currentForm.groupId, dialog.transform.Find("Upgrades Scroll Panel/Upgrades List"));
  }
}
