/*
 * Holds the table of localized strings and applies it to UI Text components. A ScriptableObject
 * asset is loaded from Resources on first use and kept as a lazily created static singleton. The
 * table is a list of rows, each with a key and one string per language, in the same order as
 * _languages. Text components passed to SetLocalizationText are remembered, so a later Initialize
 * with another language rewrites every remembered text. GetText instead returns a single string
 * for the current main language and falls back to the key itself when no row matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Localization : ScriptableObject
{
    [System.Serializable]
    private class KeyAndUGUIText
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public Text text;

        public KeyAndUGUIText( string key, Text text )
        {
            this.key = key;
            this.text = text;
        }

        public void Set( List<KeyValue> data, int use, string[] language )
        {
            Set( data, use, key, language );
        }

        public void Set( List<KeyValue> data, int use, string key, string[] language )
        {
            // The language array is only checked for being non-empty; a null or empty array leaves
            // the text untouched rather than blanking it.
            if ( language == null || language.Length == 0 )
            {
                return;
            }

            Set( data, use, key );
        }

        public void Set( List<KeyValue> data, int language )
        {
            Set( data, language, key );
        }

        public void Set( List<KeyValue> data, int language, string key )
        {
            if ( data == null )
            {
                return;
            }

            // The key is stored before the lookup, so later calls to the overloads without a key
            // re-render with this one.
            this.key = key;
            KeyValue keyValue = GetKeyValue( this.key , data );
            // A missing row, a null value list or a column past its end all blank the text. For
            // example, a row with 2 values and language index 2 writes "".
            if ( keyValue == null || keyValue.values == null || keyValue.values.Count <= language )
            {
                Set( "" );
            }
            else
            {
                Set( keyValue.values[ language ] );
            }
        }

        /// <summary>
        /// Returns false without writing when the bound Text is null or has been destroyed, since
        /// Unity's == null is also true for destroyed objects.
        /// </summary>
        public bool Set( string text )
        {
            if ( this.text == null )
            {
                return false;
            }

            this.text.text = text;

            return true;
        }
    }

    [System.Serializable]
    public class KeyValue
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public List<string> values;

        public KeyValue( string key , List<string> value )
        {
            this.key = key;
            values = value;
        }
    }

    private const string LocalizationPath = "Localization";

    [SerializeField]
    private string[] _languages;

    [SerializeField]
    private string[] _keys;

    [SerializeField]
    private List<KeyValue> _data;

    [SerializeField]
    private char _split = '\t';

    [SerializeField]
    private string _mainLanguage = "Japanese";

    /// <summary>
    /// Not serialized, so it only lives at runtime and holds the Text components registered since
    /// the instance was created.
    /// </summary>
    private List<KeyAndUGUIText> _keyAndUGUITextList = new List<KeyAndUGUIText>();

    private int GetLanguageIndex()
    {
        return GetLanguageIndex( _mainLanguage );
    }

    /// <summary>
    /// Linear exact-match search through the singleton's language names. An unknown name returns 0,
    /// so the first language column is used instead of failing.
    /// </summary>
    public static int GetLanguageIndex( string mainLanguage )
    {
        for ( int i = 0, iMax = Instance._languages.Length; i < iMax; i++ )
        {
            if ( Instance._languages[ i ] == mainLanguage )
            {
                return i;
            }
        }

        return 0;
    }

    public static List<KeyValue> Data
    {
        get { return Instance._data; }
    }

    static Localization _instance = null;
    static Localization Instance      
    {
        // The loaded asset is cloned with Instantiate, so runtime changes such as _mainLanguage go
        // to the copy and not to the asset.
        get
        {
            if ( _instance == null )
            {
                Localization prefab = Resources.Load<Localization>( LocalizationPath );
                _instance = Instantiate( prefab );
            }

            return _instance;
        }
    }

    public static string[] Languages
    {
        get { return Instance._languages ; }
    }
    public static string[] Keys
    {
        get { return Instance._keys; }
    }

    public static bool Initialize( string language )
    {
        return Instance._Initialize( language );
    }

    public bool _Initialize()
    {
        return _Initialize( _mainLanguage );
    }

    public bool _Initialize( string language )
    {
        // The main language is stored first, because GetLanguageIndex() in the loop below reads
        // it.
        _mainLanguage = language;

        if ( _keyAndUGUITextList == null )
        {
            _keyAndUGUITextList = new List<KeyAndUGUIText>();
        }

        // Runs backwards so RemoveAt does not shift unvisited entries. Only null entries are
        // pruned here; entries whose Text was destroyed stay and just fail in Set(string).
        for ( int i = _keyAndUGUITextList.Count - 1; 0 <= i; i-- )
        {
            if ( _keyAndUGUITextList[ i ] == null )
            {
                _keyAndUGUITextList.RemoveAt( i );
            }
        }

        for ( int i = 0 , iMax = _keyAndUGUITextList.Count ; i < iMax ; i++ )
        {
            _keyAndUGUITextList[ i ].Set( _data , GetLanguageIndex() , _languages );
        }

        return true;
    }

    public static void SetLocalizationText( string key , ref Text text)
    {
        Instance._SetLocalizationText( key , ref text ); 
    }

    public void _SetLocalizationText( string key, ref Text text )
    {
        _SetLocalizationText( key, ref text, _mainLanguage );
    }

    public static void SetLocalizationText( string key, ref Text text, string language )
    {
        Instance._SetLocalizationText( key, ref text, language );
    }

    /// <summary>
    /// Renders in the given language without changing _mainLanguage, so the next _Initialize
    /// rewrites this text in the main language.
    /// </summary>
    public void _SetLocalizationText( string key , ref Text text , string language )
    {
        if ( text == null || string.IsNullOrEmpty( key ) || _keyAndUGUITextList == null )
        {
            return;
        }

        KeyAndUGUIText keyAndText = SetKeyAndUGUIText( key , ref text );

        keyAndText.Set( _data , GetLanguageIndex( language ) , _languages );
    }

    /// <summary>
    /// Walks backwards and drops entries whose Text is gone. If the same Text is already
    /// registered, it rebinds that entry's key and returns it, so each Text appears at most once.
    /// Otherwise it appends a new entry.
    /// </summary>
    KeyAndUGUIText SetKeyAndUGUIText( string key , ref Text text )
    {
        KeyAndUGUIText keyAndUGUIText = null;

        for ( int i = _keyAndUGUITextList.Count - 1; 0 <= i; i-- )
        {
            if ( _keyAndUGUITextList[ i ].text == null )
            {
                _keyAndUGUITextList.RemoveAt( i );
            }
            else
            {
                if ( _keyAndUGUITextList[ i ].text == text )
                {
                    _keyAndUGUITextList[ i ].key = key;
                    return _keyAndUGUITextList[ i ];
                }
            }
        }

        if ( keyAndUGUIText == null )
        {
            keyAndUGUIText = new KeyAndUGUIText( key, text );
            _keyAndUGUITextList.Add( keyAndUGUIText );
        }

        return keyAndUGUIText;
    }

    public static string GetText(string key)
    {
        return Instance._GetText( key );
    }

    private string _GetText( string key )
    {
        // Reads the singleton's data rather than this instance's. An unknown key is logged and
        // returned unchanged, so it shows up on screen as raw key text.
        KeyValue value = GetKeyValue( key , Instance._data );
        if ( value != null )
        {
            return value.values[ GetLanguageIndex() ];
        }

        Debug.LogWarning( "Localization UndefinedKey : " + key );
        return key;
    }

    /// <summary>
    /// Returns the first row with an equal key, so a later duplicate key is never reached. A null
    /// list returns null.
    /// </summary>
    public static KeyValue GetKeyValue( string key , List<KeyValue> data)
    {
        if ( data == null )
        {
            return null;
        }

        for ( int i = 0, iMax = data.Count; i < iMax; i++ )
        {
            if ( data[ i ].key == key )
            {
                return data[ i ];
            }
        }

        return null;
    }
}
