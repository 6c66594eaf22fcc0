using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace DMCIni
{
  /// <summary>
  /// Klasse für alle Ini-Objekte, welche aus
  /// Dateien usw. zusammengebaut werden.
  /// </summary>
  public class obj
  {
    /// <summary>
    /// Id einer Datei, Regel usw.
    /// </summary>
    public virtual string Id {get; set;}
    /// <summary>
    /// Daten (String) aus der INI-Datei.
    /// </summary>
    public List<string> data {get; set;}

    /// <summary>
    /// Konstruktor...
    /// </summary>
    public obj()
    {
    }
  }

  /// <summary>
  /// Klasse für ConCat
  /// </summary>
  [DebuggerDisplay("Id = {Id}")]
  public class objConcat : obj
  {
    /// <summary>
    /// Konstruktor
    /// </summary>
    public objConcat()
    {
      // Id and data start as an empty string and an empty list, never null, so callers can add
      // entries without checking.
      Id     = String.Empty;
      data   = new List<string>();
    }
  }

  /// <summary>
  /// Klasse für Dateien. Enthalten die Datei-Id und
  /// die Daten Klasse.
  /// </summary>
  public class objDatei
  {
    /// <summary>
    /// Die Datei-Id bzw. der Name der Datei, 
    /// über den die Datei aufgerufen und verwendet wird.
    /// </summary>
    public String Id {get; set;}
    /// <summary>
    /// Enthält die Daten einer bzw. mehrerer Datei(en).
    /// Wird verwendet, um Verweise aufzulösen.
    /// </summary>
    public List<objInt> data { get; set; }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public objDatei()
    {
      Id   = String.Empty;
      data = new List<objInt>();
    }
  }

  /// <summary>
  /// Klasse für Zugelassene Frankierarten.
  /// </summary>
  [DebuggerDisplay("Id = {Id}")]
  public class objFrankierart: obj
  {
    /// <summary>
    /// Konstruktor
    /// </summary>
    public objFrankierart()
    {
      Id   = String.Empty;
      data = new List<string>();
    }
  }

  /// <summary>
  /// Diese Klasse wird verwendet, um eine Zeile aus einer
  /// INI-Datei einzulesen.
  /// </summary>
  [DebuggerDisplay("Text = {strText}")]
  public class objLine
  {
    /// <summary>
    /// Die eingelesene Zeile der INI-Datei.
    /// </summary>
    private String _line;

    /// <summary>
    /// Konstruktor mit einer Zeile der INI-Datei.
    /// </summary>
    /// <param name="line">Eine Zeile der INI-Datei.</param>
    public objLine(String line)
    {
      // The setter clears the fields before it splits the given line.
      Line = line;
    }

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public objLine()
    {
      Clear();
    }

    /// <summary>
    /// Property zum Zugriff auf die zu checkende 
    /// Zeile der INI-Datei.
    /// </summary>
    public String Line
    {
      get { return _line; }
      set
      {
        // Every assignment resets the fields of a previous line, then parses the new one.
        Clear();
        _line = value;
        splitLine();
      }
    }

    /// <summary>
    /// Bei einem Fehler wird der Text hier gespeichert.
    /// </summary>
    public String strLastErr { get; set; }
    /// <summary>
    /// Start aus der INI-Datei als String
    /// </summary>
    public String strStart { get; set; }
    /// <summary>
    /// Länge aus der INI-Datei als String
    /// </summary>
    public String strLänge { get; set; }
    /// <summary>
    /// Typ aus der INI-Datei als String.
    /// </summary>
    public String strType { get; set; }
    /// <summary>
    /// Text aus der INI-Datei.
    /// </summary>
    public String strText { get; set; }
    /// <summary>
    /// Optionale Regel aus der INI-Datei (fünfter Eintrag).
    /// </summary>
    public String strRegel { get; set; }
    /// <summary>
    /// LENB aus der INI-Datei (number of characters that DataWindow fills in automatically when constructing the bar codes from a column).
    /// </summary>
    public int? iLENB { get; set; }
    /// <summary>
    /// Argument Länge aus der INI-Datei.
    /// </summary>
    public int? numArgument { get; set; }
    /// <summary>
    /// Falls der Typ "CONCAT" ist, wird
    /// auf das Concat verwiesen.
    /// </summary>
    public String strConcatLink { get; set; }
    /// <summary>
    /// Wird nur bei der Plausibilitätsprüfung geprüft.
    /// </summary>
    public bool nurPlausibilität { get; set; }
    /// <summary>
    /// Wert der Zeile.
    /// </summary>
    public String strWert { get; set; }
    /// <summary>
    /// Wert der Zeile.
    /// </summary>
    public long? lWert { get; set; }
    /// <summary>
    /// Typ der Zeile, der im Klartext vorkommt.
    /// </summary>
    public ConstIni.LineType RecType { get; set; }
    /// <summary>
    /// Position/Start in der Datei.
    /// </summary>
    public int iStart { get; set; }
    /// <summary>
    /// Länge in der Datei.
    /// </summary>
    public int iLänge { get; set; }
    /// <summary>
    /// Ergebnis
    /// </summary>
    public bool Result { get; set; }
    /// <summary>
    /// Wird gesetzt, wenn ein Prüf Item aus der Liste
    /// der erkannten Fehler ausgewählt wird.
    /// </summary>
    public bool isErkanntesProblenListeItem { get; set; }
    
    /// <summary>
    /// Initialisert eine Zeile-Objekt.
    /// </summary>
    public void Clear()
    {
      _line      = String.Empty;
      strStart   = String.Empty;
      strLänge   = String.Empty;
      strType    = String.Empty;
      strText    = String.Empty;
      strRegel   = String.Empty;
      RecType    = ConstIni.LineType.unknown;
      iStart     = -1;
      iLänge     = -1;
      iLENB      = null;
      numArgument = null;
      strConcatLink = null;
      nurPlausibilität = false;
      strWert = String.Empty;
      // lWert is nullable but reset to -1, not null, whereas iLENB and numArgument are reset to
      // null.
      lWert  = -1;
      Result = false;
      strLastErr = String.Empty;
      isErkanntesProblenListeItem = false;
    }

    /// <summary>
    /// Teilt die aus der INI-Datei eingelesene
    /// Zeile in ihre Bestandteile auf.
    /// </summary>
    private void splitLine()
    {
      // Any exception during parsing sets strLastErr; a partly split line keeps whatever fields
      // were already assigned.
      try
      {
        if (!String.IsNullOrEmpty(_line))
        {
          // Split keeps empty entries, so a line such as "5;;NUM;Text" still yields four fields,
          // with an empty length that parses to -1.
          String[] strSplit = _line.Split(';');

          // Fewer than four fields leave every parsed value at its Clear default (iStart and
          // iLänge -1, RecType unknown) and only set strLastErr.
          if (strSplit.Length >= 4)
          {
            // Mind. 4 Daten müssen vorhanden sein,
            // Start, Länge, Type, Text
            strStart = strSplit[0].Trim();
            strLänge = strSplit[1].Trim();
            strType = strSplit[2].Trim();
            strText = strSplit[3].Trim();

            // The fifth field is optional; any further fields after it are ignored.
            if (strSplit.Length >= 5)
              strRegel = strSplit[4].Trim();

            // In Integer umwandeln...
            iStart = ParseInt(strStart);
            iLänge = ParseInt(strLänge);
            RecType = ParseType(strType);

            // Falls die Zeile mit der Kennung beginnt, muss / darf der Wert nicht
            // bei der Prüfung der Datei verwendet werden,
            // sondern wird nur bei der Plausibiliätsprüfung geprüft!
            if (Line.StartsWith(ConstIni.strDistributionOnlyIf))
            {
              nurPlausibilität = true;
              // Only the start field carries the prefix, so it is cut off before parsing;
              // otherwise iStart would stay -1 from the first parse.
              iStart = ParseInt(strStart.Substring(ConstIni.strDistributionOnlyIf.Length));
            }
          }
          else
          {
            strLastErr = String.Format("Die Zeile '{0}' hat '{1}' Einträge anstatt 4..." + Environment.NewLine + "Prüfung wird nicht durchgeführt.", _line, strSplit.Length);
          }
        }
      }
      catch (Exception ex)
      {
        strLastErr = String.Format("Die Zeile '{0}' ist fehlerhaft: {1}" + Environment.NewLine + "Prüfung wird nicht durchgeführt.", _line, ex.Message);
      }
    }

    /// <summary>
    /// Reine Type aus der INI-Datei einlesen, keine
    /// LENB- und Konkatenation-Informationen.
    /// </summary>
    /// <param name="strType">Text mit allen zusätzlichen Informationem.</param>
    /// <returns>Typ, wie er in der INI-Datei steht.</returns>
    private ConstIni.LineType ParseType(String strType)
    {
      ConstIni.LineType res = ConstIni.LineType.unknown;

      // Standard Types, wie DAT, VER, NUM, NUMn ...
      res = ParseStandardTypes(strType, res);

      if (res == ConstIni.LineType.unknown)
      {
        // strType[0] throws on an empty type field; the surrounding catch in splitLine then sets
        // strLastErr and leaves RecType at unknown.
        if (strType[0] == '&')
        {
          // Verweis auf eine Datei, Regel usw...
          res = ConstIni.LineType.Verweis;
        }
        else if (strType[0] == ':')
        {
          // Produktkennung verweisen.
          res = ConstIni.LineType.Produktkennung;
        }
        else
        {
          // Steuerbyte können nur hier behandelt werden...
          res = ConstIni.LineType.Steuerbyte;
        }
      }

      return res;
    }
    
    /// <summary>
    /// Ermittelt den aus der INI-Datei eingelesen Typ und
    /// gibt ihn tatsächlich zurück.
    /// </summary>
    private ConstIni.LineType ParseStandardTypes(String strType, ConstIni.LineType res)
    {
      // Comparisons are case-sensitive against the enum names, so "hex" or "Num" fall through to
      // the reference, product code or control byte handling.
      if (strType == ConstIni.LineType.HEX.ToString())
        res = ConstIni.LineType.HEX;
      else if (strType == "str" + ConstIni.LineType.HEX.ToString())
        res = ConstIni.LineType.strHEX;
      else if (strType == ConstIni.LineType.NUM.ToString())
        res = ConstIni.LineType.NUM;
      else if (strType.StartsWith(ConstIni.LineType.NUM.ToString()) && (strType.Length > ConstIni.LineType.NUM.ToString().Length))
      {
        // Falls NUM76 angegeben ist, muss geprüft werden, ob der Wert 76 dem
        // aktuellen Paket-Wert entspricht.
        // Befindet sich hinter NUM zusätzlich noch n..., so muss der Vergleichs-Wert
        // mit einem "n" am Ende auf gleiche Länge gebracht werden!
        numArgument = ParseInt(strType.Substring(ConstIni.LineType.NUM.ToString().Length));
        res = ConstIni.LineType.NUMn;
      }
      else if (strType == ConstIni.LineType.ASCII.ToString())
        res = ConstIni.LineType.ASCII;
      else if (strType == ConstIni.LineType.EURO.ToString())
        res = ConstIni.LineType.EURO;
      else if (strType == ConstIni.LineType.DAT.ToString())
        res = ConstIni.LineType.DAT;
      else if (strType == ConstIni.LineType.VER.ToString())
        res = ConstIni.LineType.VER;
      else if (strType == ConstIni.LineType.LENB.ToString())
        res = ConstIni.LineType.LENB;
      else if (strType == ConstIni.LineType.HEADER.ToString())
        res = ConstIni.LineType.HEADER;
      else if (strType == ConstIni.LineType.DEZ.ToString())
        res = ConstIni.LineType.DEZ;
      else if (strType == ConstIni.LineType.FID.ToString())
        res = ConstIni.LineType.FID;
      else if (strType.StartsWith(ConstIni.LineType.CONCAT.ToString()))
      {
        // Wird verwendet um belege bei ISTCardSortD zusammen-
        // zufassen. Der Verweiß muss z.b. "CONCAT=25" sein!
        strConcatLink = strType.Substring(ConstIni.LineType.CONCAT.ToString().Length).Replace("=", "").Replace(" ", "").Trim();
        res = ConstIni.LineType.CONCAT;
      }
      else if (strType == ConstIni.LineType.EKP.ToString())
        res = ConstIni.LineType.EKP;
      return res;
    }

    /// <summary>
    /// Versucht einen String in einen Integer-Wert
    /// umzuwandeln.
    /// </summary>
    /// <param name="strWert">String</param>
    /// <returns></returns>
    private int ParseInt(String strWert)
    {
      // TryParse sets i to 0 on failure, so the explicit -1 keeps "not parsed" distinct from a
      // real zero; null, empty or non-numeric text all give -1.
      int i = -1;
      if (Int32.TryParse(strWert, out i))
        return i;
      else
        return -1;
    }
  }

  /// <summary>
  /// Prüf-Regel-Klasse
  /// </summary>
  public class objRegel
  {
    /// <summary>
    /// Id einer Regel.
    /// </summary>
    public String Id {get; set;}
    /// <summary>
    /// Daten einer Regel.
    /// </summary>
    public List<objInt> data {get; set;}

    /// <summary>
    /// Konstruktor
    /// </summary>
    public objRegel()
    {
      Id = String.Empty;
      data = new List<objInt>();
    }
  }

  /// <summary>
  /// Klasse für Produktkennungen
  /// </summary>
  public class objProduktkennung
  {
    /// <summary>
    /// Id einer Regel.
    /// </summary>
    public String Id {get; set;}
    /// <summary>
    /// Daten einer Regel.
    /// </summary>
    public List<objInt> data {get; set;}

    /// <summary>
    /// Konstruktor
    /// </summary>
    public objProduktkennung()
    {
      Id = String.Empty;
      data = new List<objInt>();
    }
  }

  /// <summary>
  /// Klasse für alle Steuerbyte Definitionen.
  /// </summary>
  public class objSteuerbyte
  {
    /// <summary>
    /// Id einer Regel.
    /// </summary>
    public String Id {get; set;}
    /// <summary>
    /// Daten einer Regel.
    /// </summary>
    public List<objInt> data {get; set;}
    /// <summary>
    /// Konstruktor
    /// </summary>
    public objSteuerbyte()
    {
      Id = String.Empty;
      data = new List<objInt>();
    }
  }
}
