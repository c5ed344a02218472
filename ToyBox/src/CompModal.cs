/*
 * Declares a modal type that adds no members to ModalController.
 */
using UnityEngine;
using UnityEngine.UI;
using ToyBox;

public class CompModal : ModalController
{
}
