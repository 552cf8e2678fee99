/*
 * Serializable list mapping sound keys to file names, searched linearly by a string indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SoundData {
  public string key;
  public string fileName;
}


[Serializable]
public class SoudList {
  [SerializeField]
  public List<SoundData> data = new List<SoundData>();


  public string this[string key] {
    get {

      var soundItem = data.Find((e) => {
        return e.key == key;
      });

      if (soundItem != null) {
        return soundItem.fileName;
      }
      // Reading a missing key appends an entry with that key and no file name and returns null, so
      // lookups grow the list.
      data.Add(new SoundData { key = key });
      return null;
    }

    set {
      // Setting updates the first entry with the key, or appends a new one.
      var soundItem = data.Find((e) => {
        return e.key == key;
      });

      if (soundItem != null) {
        soundItem.fileName = value;
      } else {
        data.Add(new SoundData { fileName = value, key = key });
      }
    }
  }
}
