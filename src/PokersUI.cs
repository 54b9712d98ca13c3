/*
 * Holds inspector-assigned groups of card objects, one array per card count from zero to six, and
 * exposes the first started instance through a static field.
 */
using UnityEngine;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;
using PathologicalGames;
public class PokersUI : MonoBehaviour
{
    //0张时组合显示的牌组
    public GameObject[] goPokerUIZero;

    //1张时组合显示的牌组
    public GameObject[] goPokerUIOne;

    //2张时组合显示的牌组
    public GameObject[] goPokerUITwo;

    //3张时组合显示的牌组
    public GameObject[] goPokerUIThree;

    //4张时组合显示的牌组
    public GameObject[] goPokerUIFour;

    //5张时组合显示的牌组
    public GameObject[] goPokerUIFive;

    //6张时组合显示的牌组
    public GameObject[] goPokerUISix;


    public static PokersUI instance = null;

	void Start ()
    {
        // Only the first instance to start claims the static slot; later instances leave it
        // unchanged.
        if (null != instance)
        {
            return;
        }

        instance = this;
	}


    void Destroy()
    {
        instance = null;
    }
}
