/*
 * Shows the keys collected for a locked stage. Initialize draws each key character that is not
 * owned as a silhouette. When all are owned, it turns on the effect frame and swaps the lock
 * sprite. UnreleaseInitialize draws the first three as silhouettes without checking ownership.
 */
using System.Collections.Generic;
using UnityEngine;
using ToyBox;
using UnityEngine.UI;
using UnityEngine.U2D;

/// <summary>
/// 開いてないステージの鍵の所持数
/// </summary>
public class SelectKeyCharacter : MonoBehaviour
{
    [SerializeField]
		private Image[] keyCharaImage;
		[SerializeField]
		private Material silhouetteMaterial;
		[SerializeField]
		private SpriteAtlasViewer[] spriteAtlasViewer;

		[SerializeField]
		private GameObject effectFrame;

		[SerializeField]
		private Image keyRockImage;

		[SerializeField]
		private SpriteAtlas imageSpriteAtlas;


		public void Initialize(List<UserStatus.KeyCharaData> keyCharaData){
				int keyCount = 0;
				// keyCharaData is read at each image index, so it needs at least as many entries
				// as keyCharaImage.
				for(int i = 0;i < keyCharaImage.Length;i++){
						if(keyCharaData[i].possessionFlag == true){
								keyCount++;
						}
						else
						{
								//スプライトを塗りつぶしならシルエットのスプライトにする
								spriteAtlasViewer[i].SetSprite(spriteAtlasViewer[i].SpriteName);
								//シェーダをシルエットのマテリアルにする
								keyCharaImage[i].material = Instantiate(silhouetteMaterial);
        				// Each image gets its own material copy, so setting _MainTex to that
        				// image's sprite texture does not change the other images.
        				keyCharaImage[i].material.SetTexture("_MainTex", keyCharaImage[i].sprite.texture);
						}
				}

				if(keyCount == keyCharaImage.Length){
						effectFrame.SetActive(true);
						keyRockImage.sprite = imageSpriteAtlas.GetSprite("key_rock03");
				}
		}
		/// <summary>
		/// 開いてない時に呼ぶ
		/// </summary>
		public void UnreleaseInitialize(){
				for (int i = 0; i < 3; i++)
				{
						//スプライトを塗りつぶしならシルエットのスプライトにする
						spriteAtlasViewer[i].SetSprite(spriteAtlasViewer[i].SpriteName);
						//シェーダをシルエットのマテリアルにする
						keyCharaImage[i].material = Instantiate(silhouetteMaterial);
						keyCharaImage[i].material.SetTexture("_MainTex", keyCharaImage[i].sprite.texture);
				}
		}
}
