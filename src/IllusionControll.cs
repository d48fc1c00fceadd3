/*
 * Enemy unit class that adds nothing to AiControll.
 */
using UnityEngine;

public class IllusionControll : AiControll {

}
