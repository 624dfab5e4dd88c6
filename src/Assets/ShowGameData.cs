/*
 * Mirrors one GameManager value (score, record or gold, chosen by Type) into the Text on this
 * object. It refreshes as soon as it is enabled and then on each CheckDataEvent while enabled,
 * ignoring events for other types. The Text is fetched lazily on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameData : MonoBehaviour
{
    public GameManager.DataType Type;

    private Text _showtext;
    private Text ShowText
    {
        get
        {
            if (_showtext == null)
            {
                _showtext = GetComponent<Text>();
            }
            return _showtext;
        }
    }


    void OnEnable()
    {
        CheckData(Type);
        GameManager.CheckDataEvent += CheckData;
    }

    void OnDisable()
    {
        GameManager.CheckDataEvent -= CheckData;
    }

    void CheckData(GameManager.DataType _dt)
    {
        if (_dt != Type)
        {
            return;
        }
        switch (_dt)
        {
            case GameManager.DataType.Score:
                ShowText.text = GameManager.Score.ToString();
                return;
            case GameManager.DataType.ScoreRecord:
                ShowText.text = GameManager.ScoreRecord.ToString();
                return;
            case GameManager.DataType.Gold:
                ShowText.text = GameManager.Gold.ToString();
                return;
        }
    }
}
