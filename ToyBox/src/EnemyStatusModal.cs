/*
 * Fills an enemy status modal just before it opens. It reads the EnemyName, EnemyPower, StageID
 * and WinCount properties, so callers must set them before opening. StageID picks the enemy sprite
 * and the description image, and WinCount decides how many power-up icons are shown.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using ToyBox;

public class EnemyStatusModal : ModalController
{
	[SerializeField]
	private Image enemyImage;

	[SerializeField]
	private SpriteAtlas enemySpriteAtlas;

	[SerializeField]
	private string[] enemyTextureNames;

	[SerializeField]
	private Image[] enemyPowerUpCount;

	[SerializeField]
	private SpriteAtlas uiIcon;

	[SerializeField]
	private string enemyPowerUpIconName;

	[SerializeField]
	private Image descriptionImage;

	[SerializeField]
	private Sprite[] descriptions;


	[SerializeField]
	[Header("敵方のステータス")]
	private Text enemyPowerText;

	[SerializeField]
	private Text enemyNameText;

	//通った部屋数
	private const int MAX_WINCOUNT = 4;

	public string EnemyName { get; set;}
	public int EnemyPower { get; set; }
	public int StageID { get; set; }
	public int WinCount { get; set; }

	protected override void OnBeforeOpen()
	{
		base.OnBeforeOpen();
		enemyPowerText.text = EnemyPower.ToString();
		enemyNameText.text = EnemyName;
		// StageID is 1-based: stage 1 reads element 0 of enemyTextureNames, and element 0 of
		// descriptions below.
		enemyImage.sprite = enemySpriteAtlas.GetSprite(enemyTextureNames[StageID - 1]);

		descriptionImage.sprite = descriptions[StageID - 1];

		Sprite enemyPowerUp = uiIcon.GetSprite(enemyPowerUpIconName);

		// Slots 0 to MAX_WINCOUNT - WinCount - 1 get the icon. With WinCount 1, slots 0, 1 and 2
		// change; with WinCount 4 or more, none do.
		if (WinCount < MAX_WINCOUNT)
		{
			for (int i = 0, count = MAX_WINCOUNT - WinCount; i < count; i++)
			{
				enemyPowerUpCount[i].sprite = enemyPowerUp;
			}
		}
	}
}
