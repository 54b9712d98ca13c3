/*
 * Builds an image of a number from a blind string. It loads a prefab chosen by the string's length
 * and gives each character a shadow sprite and a main sprite. The two public methods differ only
 * in which prefab name format they pass to the shared builder.
 */
using System.Collections.Generic;
using System;

using GG = GG_HallCmd.GG_EnumHallCmd;
using DGp = ObdaVel.DCenter;
using GA = GG_HallMsg;
using strange.extensions.command.api;
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Personal;
using ObdaVel.Payment;
using ObdaVel.GameCfg;

using LitJson;
using Gaple;
using ObdaVel.Login;
using UnityEngine.UI;
using UnityEngine;
using ObdaVel.UI;
using ObdaVel.Lobby.Room;
using ObdaVel.Lobby;
using strange.extensions.mediation.impl;

namespace ObdaVel.Lobby
{
    public class RoomBlindImageNumber : MonoBehaviour {
        //1~9
        public List<Sprite> BlindImgSprites;
        
        public List<Sprite> BlindShadowSprites;

        public GameObject MakeBigImgNumber(int roomIndex, string blind) {
            return makeChars (PrefabName.RoonListNumberName, PrefabName.RoonList_Path, roomIndex, blind);
        }
		
		public GameObject MakeNoUnitImgNumber(int roomIndex, string blind) {
			return makeChars (PrefabName.RoonListNoUinitNumberName, PrefabName.RoonList_Path, roomIndex, blind);
		}
        
        private GameObject makeChars(string prefabName, string prefabPath, int roomIndex, string blind) {

            int count = blind.Length;
            try {
                // The prefab name is a format string whose first item receives the number of
                // characters, so each string length maps to its own prefab.
                string resourceName = string.Format (prefabName, count);
                GameObject numParent = LoadResourcePrefabHelper.Instance ().LoadPrefab (resourceName, prefabPath, ResourceType.Dynamic);
                for (int blindIndex = 0; blindIndex < count; blindIndex++) {
                    string textChar = blind.Substring (blindIndex, 1);
                    Sprite shadowSprite = null;
                    Sprite imgSprite = null;
                    switch (textChar) {
                    case "K":
                        imgSprite = BlindImgSprites [10];
                        shadowSprite = BlindShadowSprites [10];
                        break;
                    case "C":
                        imgSprite = BlindImgSprites [11];
                        shadowSprite = BlindShadowSprites [11];
                        break;
                    case "L":
                        imgSprite = BlindImgSprites [12];
                        shadowSprite = BlindShadowSprites [12];
                        break;
                    case "B":
                        imgSprite = BlindImgSprites [13];
                        shadowSprite = BlindShadowSprites [13];
                        break;
                    default:
                        // Any other character is parsed as a digit. A non-digit throws
                        // FormatException, which the catch below turns into a null result.
                        int index = Convert.ToInt32 (textChar);
                        imgSprite = BlindImgSprites [index];
                        shadowSprite = BlindShadowSprites [index];
                        break;
                    }
                    //开始设置prefab内的Children
                    Transform containerTransform = numParent.transform.Find ("Panel");
                    if (null == containerTransform) {
                        return numParent;
                    }
                    
                    // The Panel's child at this character's position carries the shadow image, and
                    // its first child carries the main image. An index past the child count raises
                    // an error, which is caught and gives null.
                    Transform imageTransform = containerTransform.transform.GetChild (blindIndex);
                    if (null == imageTransform) {
                        return numParent;
                    }
                    Image shadowImg = imageTransform.GetComponent<Image> ();
                    shadowImg.sprite = shadowSprite;
                    // SetNativeSize resizes each image to its sprite, so glyphs of different
                    // widths keep their own proportions.
                    shadowImg.SetNativeSize ();

                    Transform imgTransform = imageTransform.GetChild (0);
                    if (null == imgTransform) {
                        return numParent;
                    }
                    Image img = imgTransform.GetComponent<Image> ();
                    img.sprite = imgSprite;
                    img.SetNativeSize ();
                }
                return numParent;
            } catch (Exception e) {
                TFDebugLog.Error (
                    "[" + this.GetType() + "]: " +
                    "makeChars" + "exception:" + e.Message +
                    "[" + prefabName + "]" +
                    "[" + roomIndex + "]" +
                    "[" + blind + "]"
                );
                return null;
            }
        }
    }
}
