/*
 * Process-wide cache of Sprites by string key, created on the first GetInstance call. Lookups
 * treat an empty key as a miss, and a stored sprite that compares equal to null, as a destroyed
 * Unity object does, counts as absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObdaVel.Public
{
    public class SpriteCache {

        private Dictionary<string, Sprite> _cachedSprites = new Dictionary<string, Sprite>();

        public SpriteCache(){
        
        }

        private static SpriteCache _instance = null;

        public static SpriteCache GetInstance() {
            if (_instance == null) {
                _instance = new SpriteCache();
            }
            return _instance;
        }

        public bool IsSpriteCached(string key){
            if (string.IsNullOrEmpty (key))
                return false;
            Sprite cachedSprite = null;
            bool ret = _cachedSprites.TryGetValue(key, out cachedSprite);
            return ret && null != cachedSprite;
        }

        public Sprite AddSprite(Sprite sp, string key){
            if (null == sp || string.IsNullOrEmpty(key))
                return null;

            // An existing key is overwritten. The sprite is returned, or null when the input was
            // rejected.
            _cachedSprites [key] = sp;
            return sp;
        }

        public bool TryGetSprite(string key, out Sprite sprite){
            sprite = null;
            if (string.IsNullOrEmpty (key))
                return false;
            
            Sprite cachedSprite = null;
            bool ret = _cachedSprites.TryGetValue(key, out cachedSprite);
            if (ret  && null != cachedSprite) {
                sprite = cachedSprite;
                return true;
            } else 
                return false;
        }

        public void RemoveSprite(Sprite sp){
            // Removes only the first key whose value equals sp. The break is required, because
            // enumerating a dictionary further after Remove throws.
            foreach (KeyValuePair<string, Sprite> pair in _cachedSprites) {
                if (sp.Equals(pair.Value)) {
                    _cachedSprites.Remove(pair.Key);
                    break;
                }
            }
        }

        public void RemoveSpriteForKey(string key){
            foreach (KeyValuePair<string, Sprite> pair in _cachedSprites) {
                // Matches keys with string Equals, so the comparison is ordinal and
                // case-sensitive.
                if (key.Equals(pair.Key)) {
                    _cachedSprites.Remove(key);
                    break;
                }
            }
        }
    }
}
