/*
 * Holds the phrase translations for one language and loads them from an XML file named after the
 * language id. cargarDiccionario reads the file into a new dictionary and reports any problems in
 * a uRetornoCargado, whose Objeto carries that dictionary. Traducir looks phrases up only among
 * the dictionaries in uSistema.diccionarios, so a dictionary must be loaded and stored there
 * before lookups return real text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
namespace xCore.ucFuncionales
{
  public class uDiccionario
  {
    public uDiccionario(string idIdioma_)
    {
      this._idIdioma = idIdioma_;
      this._frases = new List<uFrase>();
    }
    internal List<uFrase> Frases
    {
      get
      {
        return this._frases;
      }
      set
      {
        this._frases = value;
      }
    }
    public string IdIdioma
    {
      get
      {
        return this._idIdioma;
      }
      set
      {
        this._idIdioma = value;
      }
    }
    /// <summary>
    /// Builds the path as masterPath + "\language" + id + ".xml", so id "es" gives
    /// ...\languagees.xml. Unknown elements or attributes set Correcto to false and add to Mensaje,
    /// but loading continues. A missing file gives a null Objeto, and a file that fails to parse
    /// gives an empty dictionary.
    /// </summary>
    public static uRetornoCargado cargarDiccionario(string idIdioma_)
    {
      uRetornoCargado retorno = new uRetornoCargado(true);
      uDiccionario diccionario = null;
      string fichero = uSistema.masterPath + "\\language" + idIdioma_ + ".xml";
      if (File.Exists(fichero))
      {
        diccionario = new uDiccionario(idIdioma_);
        XmlDocument cfg = new XmlDocument();
        // With no resolver, external entities and DTDs that the file references are not fetched.
        cfg.XmlResolver = null;
        try
        {
          cfg.Load(fichero);
          XmlNode xmlNode = cfg.DocumentElement;
          // Only the element children are read; comments and text between them are skipped.
          foreach (XmlElement xmlElement in xmlNode.SelectNodes("*"))
          {
            switch (xmlElement.Name)
            {
              case "Version":
                foreach (XmlAttribute xmlAttribute in xmlElement.Attributes)
                {
                  switch (xmlAttribute.Name)
                  {
                    case "Core_Version":
                    case "Core_Build":
                    case "CoreReleaseDate":
                      continue;
                  }
                  retorno.Correcto = false;
                  // Version may carry only the three listed attributes; each other attribute adds
                  // a message and the loop moves on.
                  retorno.Mensaje = retorno.Mensaje + "Loading config... Atributo Desconocido: " + xmlAttribute.Name + " en item: " + ((xmlAttribute.ParentNode != null) ? xmlAttribute.ParentNode.Name : "Not identificado");
                }
                break;
              case "translations":
                // Each translations element starts a new dictionary, so if the file has several,
                // only the phrases of the last one are kept.
                diccionario = new uDiccionario(idIdioma_);
                foreach (XmlElement xmlFrase in xmlElement.SelectNodes("*"))
                {
                  if (xmlFrase.Name == "frase")
                  {
                    // Missing attributes yield empty strings. Of duplicate idFrase values,
                    // Traducir gives the first.
                    diccionario.Frases.Add(new uFrase(xmlFrase.GetAttribute("idFrase"), xmlFrase.GetAttribute("value")));
                    continue;
                  }
                  retorno.Correcto = false;
                  retorno.Mensaje = retorno.Mensaje + "Loading config... Elemento Desconocido: " + xmlFrase.Name + " en item: " + ((xmlFrase.ParentNode != null) ? xmlFrase.ParentNode.Name : "Not identificado");
                }
                break;
              // User_Params is accepted and its content ignored.
              case "User_Params":
                break;
              default:
                retorno.Correcto = false;
                retorno.Mensaje = retorno.Mensaje + "Error en fichero de Idioma: " + fichero + ", contiene un parametro no reconocido: '" + xmlElement.Name + "' que no parece válido";
                break;
            }
          }
        }
        catch (Exception ex)
        {
          retorno.Correcto = false;
          retorno.Mensaje = retorno.Mensaje + "Hubo un error al intentar cargar el fichero de Lenguaje: " + idIdioma_ + " -> " + ex.Message;
        }
      }
      else
      {
        retorno.Mensaje = retorno.Mensaje + "Fichero de Diccionario: " + idIdioma_ + " -> " + fichero + " No encontrado";
        retorno.Correcto = false;
      }
      retorno.Objeto = diccionario;
      return retorno;
    }
    /// <summary>
    /// Returns the phrase text for the language, or "Cant Translate: id -&gt; language" when
    /// uSistema.diccionarios is null or lacks either the language or the phrase.
    /// </summary>
    public static string Traducir(string idFrase_, string idIdioma_)
    {
      string traduccion = "Cant Translate: " + idFrase_ + " -> " + idIdioma_;
      if (uSistema.diccionarios != null)
      {
        if (uSistema.diccionarios.Count((uDiccionario x) => x.IdIdioma == idIdioma_) > 0)
        {
          // When a language is loaded twice or a phrase id repeats, the first one is used.
          if (uSistema.diccionarios.First((uDiccionario x) => x.IdIdioma == idIdioma_).Frases.Count((uFrase x) => x.IdFrase == idFrase_) > 0)
          {
            traduccion = uSistema.diccionarios.First((uDiccionario x) => x.IdIdioma == idIdioma_).Frases.First((uFrase x) => x.IdFrase == idFrase_).Value;
          }
        }
      }
      return traduccion;
    }
    private string _idIdioma;
    private List<uFrase> _frases;
  }
}
