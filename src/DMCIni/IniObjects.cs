using System.Collections.Generic;
using System.Windows.Forms;

namespace DMCIni
{
  /// <summary>
  /// Klasse für das Einlesen einer INI-Datei.
  /// </summary>
  public class IniObjects
  {
    /// <summary>
    /// Liste aller Dateien welche aufgerufen werden können.
    /// </summary>
    public List<objDatei> Dateien {get; set;}
    /// <summary>
    /// Liste aller ConCat, welche hintereinander gehängt werden.
    /// </summary>
    public List<objConcat> Concats {get; set;}
    /// <summary>
    /// Liste der Prüfregeln.
    /// </summary>    
    public List<objRegel> Regeln {get; set;}
    /// <summary>
    /// Liste der Produktkennungen.
    /// </summary>    
    public List<objProduktkennung> Produktkennungen {get; set;}
    /// <summary>
    /// Liste der Frankiermarten.
    /// </summary>
    public List<objFrankierart> Frankierarten { get; set; }
    /// <summary>
    /// Liste der Steuerbyte.
    /// </summary>
    public List<objSteuerbyte> Steuerbyte { get; set; }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public IniObjects()
    {
      // The constructor reuses Clear, so a new instance and a cleared one start with the same six
      // empty lists.
      Clear();
    }

    /// <summary>
    /// Liste wird geleert.
    /// </summary>
    public void Clear()
    {
      // Clear replaces each list with a new instance rather than emptying it, so references held
      // elsewhere keep their old contents.
      Dateien = new List<objDatei>();
      Concats = new List<objConcat>();
      Regeln = new List<objRegel>();
      Produktkennungen = new List<objProduktkennung>();
      Frankierarten = new List<objFrankierart>();
      Steuerbyte = new List<objSteuerbyte>();
    }
  }
}
