/*
 * Declares a spell-checking engine. Check takes a text, NextBadWord yields BadWord results, and
 * FindSuggestions returns candidate replacements in an ArrayList. The other members set or read
 * options: the user dictionary, language parser, dictionary file path, suggestion method, and the
 * handling of capitalised, compound and hyphenated words. The enums list the language and
 * suggestion choices.
 */
using System.Collections;

namespace Zallavio.RapidSpell
{
    public enum LanguageType { ENGLISH, DUTCH, FRENCH, GERMAN, ITALIAN, PORTUGUESE, SPANISH }

    public enum SuggestionsMethodType { PhoneticSuggestions, HashingSuggestions }

    public interface ICheckerEngine
    {
        void Check(string text);
        bool LookUp(string word);

        bool LookIntoHyphenatedText { get; set; }

        bool CheckCompoundWords { get; set; }
        bool SuggestSplitWords { get; set; }


        BadWord NextBadWord();
        ArrayList FindSuggestions();

        void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);

        void SetUserDictionary(UserDictionary userDictionary);
        void SetUserDictionary(string userDictionary);

        UserDictionary userDictionary { get;}

        bool IgnoreXML { get; set; }

        bool AddWord(string word);

        void SetSuggestionsMethod(int method);

        void SetIgnoreCapitalizedWords(bool ignore);

        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);

        string DictFilePath { get; set;}

        LanguageType LanguageParser { get; set; }

        void SetPosition(int pos);

        bool GetIncludeUserDictionaryInSuggestions();

        bool GetIgnoreCapitalizedWords();
        int GetConsiderationRange();

        void ChangeBadWord(string newWord);

        void IgnoreAll(string word);
    }
}
