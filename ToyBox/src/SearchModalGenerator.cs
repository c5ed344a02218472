/*
 * Loads the SearchModal prefab from Resources/Prefabs, instantiates it through ModalGenerator and
 * shows it.
 */
using UnityEngine;
using ToyBox;

public class SearchModalGenerator : ModalGenerator
{

		public void PopUpMessageModal(string message)
		{
				//リソースから、モーダルを読み込んでインスタンス化する.
				var searchModal = this.InstantiateModal(Resources.Load("Prefabs/SearchModal") as GameObject, string.Empty) as SearchModal;

				//表示する.
				searchModal.Show();
		}
}
