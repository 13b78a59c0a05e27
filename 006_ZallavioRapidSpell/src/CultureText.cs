/*
 * Translates UI strings through a static table with one row per English text and one column per
 * language. Get looks for the row whose first column equals the given text and returns the column
 * at the language's integer value. A text with no row is returned unchanged.
 */
using System;
using System.Collections;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The UI strings in each LanguageType language, looked up by their English text.
	/// </summary>
	public class CultureText
	{
		// English, Dutch, French, German, Italian, Portuguese, Spanish: the order of LanguageType
		private static string[][] texts = new string[][] {
			new string[] { "Not in Dictionary:", "Niet in woordenboek:", "Absent du dictionnaire :", "Nicht im Wörterbuch:", "Non nel dizionario:", "Não está no dicionário:", "No está en el diccionario:" },
			new string[] { "Change To:", "Wijzigen in:", "Remplacer par :", "Ändern in:", "Cambia in:", "Alterar para:", "Cambiar a:" },
			new string[] { "Suggestions:", "Suggesties:", "Suggestions :", "Vorschläge:", "Suggerimenti:", "Sugestões:", "Sugerencias:" },
			new string[] { "Ignore", "Negeren", "Ignorer", "Ignorieren", "Ignora", "Ignorar", "Omitir" },
			new string[] { "Ignore All", "Alles negeren", "Ignorer tout", "Alle ignorieren", "Ignora tutto", "Ignorar tudo", "Omitir todas" },
			new string[] { "Add", "Toevoegen", "Ajouter", "Hinzufügen", "Aggiungi", "Adicionar", "Agregar" },
			new string[] { "Change", "Wijzigen", "Remplacer", "Ändern", "Cambia", "Alterar", "Cambiar" },
			new string[] { "Change All", "Alles wijzigen", "Remplacer tout", "Alle ändern", "Cambia tutto", "Alterar tudo", "Cambiar todas" },
			new string[] { "Cancel", "Annuleren", "Annuler", "Abbrechen", "Annulla", "Cancelar", "Cancelar" },
			new string[] { "Spell Check", "Spellingcontrole", "Vérification orthographique", "Rechtschreibprüfung", "Controllo ortografico", "Verificação ortográfica", "Revisión ortográfica" },
			new string[] { "The spelling check is complete.", "De spellingcontrole is voltooid.", "La vérification orthographique est terminée.", "Die Rechtschreibprüfung ist abgeschlossen.", "Il controllo ortografico è completato.", "A verificação ortográfica está concluída.", "La revisión ortográfica ha finalizado." },
			new string[] { "(no suggestions)", "(geen suggesties)", "(aucune suggestion)", "(keine Vorschläge)", "(nessun suggerimento)", "(sem sugestões)", "(sin sugerencias)" }
		};

		/// <summary>
		/// The text in the language; a text it does not know is returned as it is.
		/// </summary>
		public static string Get(string text, LanguageType language)
		{
			// The == match is ordinal and case-sensitive, so "cancel" does not find the "Cancel"
			// row. Rows are scanned in order, so the first matching row wins. For example, "Add"
			// with a language value of 3 gives "Hinzufügen". Once a row matches, a language value
			// outside 0 to 6 throws IndexOutOfRangeException.
			foreach (string[] row in texts)
				if (row[0] == text)
					return row[(int)language];
			// This is reached when no row matches, including for null text, which comes back as
			// null.
			return text;
		}
	}
}
