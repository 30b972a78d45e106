/*
 * Gives each Word a random alien spelling and each AlienRace a random name at Start;
 * TranslateGamePhrase then swaps bracketed human words in a phrase for that spelling or, once the
 * player knows the word, for its localized form.
 */
using UnityEngine;

public class AlienDictionnary : MonoBehaviour
{
	private const string _syl = "ACCTTISRIFKOMALMNALKILGULANELDURMANASALMTELSEMAVOENSUMAZALCERZOCBARRAXAMGALBARSULENDELABARTARDAGRISBILKESGULRYLBROURTALNALCAMADKESSAVCORMIMNOGTARCRONBANLEPHINDANARBKILBONDANRISHBANMASDURADBARTRODURKURKILKARELADARGAMONDELAJACAMKESSERAMRINTARFEDINEHOLMASFEDTALALARONFIRMERBRILTAGALSENXEDANGAMTHFIRAMGANYINNOGTELGLOGLIKOMWATGLOHOKOMXGOHTOPGULDURHOLMURYLVARHONKARJOSENILINEMELSEMINEYATARRUTISAKCRONTOPISFEDALMJAJORAXBORBKALBELNIKBILKESASGESSRYLKESSBANONENLANBRILKILANTLEONUNPHILEXANTRYLLIDTESSDORMANLORKOMBAKKARLORUNTROSNOGMIMALMYINHOLMIMZALUMKARMUSJOLBAKNABMELVARMINNICERRISHTOPNIKMERINEINOGENDTHALNUBSENGALLIDNUZOCANTAKOMONELVOONDAMASOORIFONWATSAVIMOOASJUMUMOOBINANKAMORDARBLIDASPHIORDARBVALNOGBINORDKAMTESSMANAORDNALZALWATGAORDRINJUMKAMMUSORDUNGALLORLANORISJUMPHIOUMGLIKARPHILANZELUPINOOKADARRESSENMELSSRINNALELAGULRISHHOTATARISHLIDRINLANRISHOMGESSRIFRONCAJUMOORYLSEMNALDANRYLTROMYRBELSAVZELAKVOSELPINAKNISEMLESLUSBONSULYINNABLANTAHONKARRAXTALANBORGLOTARTALCALERTATPHINRISHONTATTANTARDARTOPKEDORCOMTOPVERNHOLERUKURTANVOULADONDDARULKAMKAGLIVARBANELNIKVARKAGLIONVARNATVOLIDXBAKGALRUTXEBAKNABRYLXELECORTALXMUSKARBONZELANTROSPHIN";
	public static AlienDictionnary Instance;

	public void OnEnable()
	{
		Instance = this;
	}

	void Start ()
	{
		InitializeDictionary();
	}

	private void InitializeDictionary()
	{
		foreach (Word word in Data.Instance.Words)
		{
			word.Alien = GenerateAlienWord(2);
		}

		foreach (AlienRace alienRace in Data.Instance.AlienRaces)
		{
			alienRace.RaceName = GenerateAlienWord(3);
		}
	}

	/// <summary>
	/// Builds countSyllable + 1 two-letter syllables, each taken from _syl at a multiple of three,
	/// so Words get three syllables and race names four. With countSyllable 2 and Dice.Range(0, 7)
	/// returning 0, the dash goes in before the syllable at i == 1, giving the shape XX-XXXX.
	/// </summary>
	private string GenerateAlienWord(int countSyllable)
	{
		string alienWord = string.Empty;
		bool dash = Dice.Range(0,7).Equals(0);

		for(int i = 0; i <= countSyllable; ++i)
		{
			if (i == countSyllable - 1 && dash)
			{
				alienWord += "-";
			}
			int index = Dice.Range(0, 100)*3;
			alienWord += _syl.Substring(index, 2);
		}

		return alienWord;
	}

	public string TranslateGamePhrase(string gamePhrase)
	{
		// The debug check comes first, so in decode mode even a null phrase is returned unchanged,
		// with its brackets still in place.
		if (DebugMode.Instance != null && DebugMode.Instance.DecodeAlienLanguage)
		{
			return gamePhrase;
		}

		if (string.IsNullOrEmpty(gamePhrase))
		{
			return string.Empty;
		}

		string phraseTranslated = gamePhrase;

		foreach (Word word in Data.Instance.Words)
		{
			string replacement = word.Alien;
			if (GameplayManager.Instance.Player.ListKnownWords.Contains(word.Human))
			{
				replacement = LanguageDictionary.Instance.GetWord(word.Human);
			}
			// Only tokens written as [Human] are replaced; bracketed words missing from
			// Data.Instance.Words stay as they are.
			phraseTranslated = phraseTranslated.Replace("[" + word.Human + "]", replacement);
		}

		return phraseTranslated;
	}
}
