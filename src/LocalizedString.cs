/*
 * Copies a list of strings into a serializable array and returns an entry by position; an index
 * outside the array throws.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LocalizedString {

    public string[] data;

    public LocalizedString(IList<string> input) {
        data = input.ToArray();
    }

    public string Get(int index) {
        return data[index];
    }

}
