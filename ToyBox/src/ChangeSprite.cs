/*
 * Replaces the sprite on the assigned Image with the atlas sprite named by SpriteName each time
 * ChangeCharaSprite is called.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using ToyBox;

public class ChangeSprite : MonoBehaviour{

		[SerializeField]
		private Image charaSprite;
		[SerializeField]
		private string SpriteName;

		[SerializeField]
		private SpriteAtlas imageSpriteAtlas;

		public void ChangeCharaSprite(){
				charaSprite.sprite = imageSpriteAtlas.GetSprite(SpriteName);
		}
}
