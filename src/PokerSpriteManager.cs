/*
 * Holds the sprite arrays that card views index into, one set for big cards and one for small
 * cards, exposed through read-only properties over serialized fields. The first instance to wake
 * becomes the static Instance. Later instances leave it unchanged, and destroying the active
 * instance clears it.
 */
using UnityEngine;

public class PokerSpriteManager : MonoBehaviour {
    /// <summary>
    /// Null until the first Awake runs, so a card view that reads it earlier gets null.
    /// </summary>
    public static PokerSpriteManager Instance = null;

    /// <summary>
    /// The arrays are assigned in the inspector. Card views index the number arrays by point minus
    /// 2, the suit arrays by color minus 1, and the character arrays by point % 10 - 1.
    /// </summary>
    [SerializeField]
    private Sprite[] _sprBlackNums;
    [SerializeField]
    private Sprite[] _sprRedNums;
    [SerializeField]
    private Sprite[] _sprSmallFlowerColor;
    [SerializeField]
    private Sprite[] _sprBigFlowerColor;
    [SerializeField]
    private Sprite[] _sprBlackCharacter;
    [SerializeField]
    private Sprite[] _sprRedCharacter;


    [SerializeField]
    private Sprite[] _sprSmallPokerBlackNums;
    [SerializeField]
    private Sprite[] _sprSmallPokerRedNums;
    [SerializeField]
    private Sprite[] _sprSmallPokerSmallFlowerColor;
    [SerializeField]
    private Sprite[] _sprSmallPokerBigFlowerColor;
    [SerializeField]
    private Sprite[] _sprSmallPokerBlackCharacter;
    [SerializeField]
    private Sprite[] _sprSmallPokerRedCharacter;

    /// <summary>
    /// Each getter returns the stored array itself, so a change to its elements is seen by every
    /// card view.
    /// </summary>
    public Sprite[] sprBlackNums {
        get {
            return _sprBlackNums;
        }
    }

    public Sprite[] sprRedNums {
        get {
            return _sprRedNums;
        }
    }

    public Sprite[] sprSmallFlowerColor {
        get {
            return _sprSmallFlowerColor;
        }
    }

    public Sprite[] sprBigFlowerColor {
        get {
            return _sprBigFlowerColor;
        }
    }

    public Sprite[] sprBlackCharacter {
        get {
            return _sprBlackCharacter;
        }
    }

    public Sprite[] sprRedCharacter {
        get {
            return _sprRedCharacter;
        }
    }

    public Sprite[] sprSmallPokerBlackNums {
        get {
            return _sprSmallPokerBlackNums;
        }
    }

    public Sprite[] sprSmallPokerRedNums {
        get {
            return _sprSmallPokerRedNums;
        }
    }

    public Sprite[] sprSmallPokerSmallFlowerColor {
        get {
            return _sprSmallPokerSmallFlowerColor;
        }
    }

    public Sprite[] sprSmallPokerBigFlowerColor {
        get {
            return _sprSmallPokerBigFlowerColor;
        }
    }

    public Sprite[] sprSmallPokerBlackCharacter {
        get {
            return _sprSmallPokerBlackCharacter;
        }
    }

    public Sprite[] sprSmallPokerRedCharacter {
        get {
            return _sprSmallPokerRedCharacter;
        }
    }

    /// <summary>
    /// A later instance returns here without being destroyed and is never reachable through
    /// Instance.
    /// </summary>
    void Awake() {
        if (null != Instance) {
            return;
        }

        Instance = this;
    }

    void OnDestroy() {
        // Clears the reference only when the active instance is destroyed.
        if (Instance == this) {
            Instance = null;
        }
    }
}
