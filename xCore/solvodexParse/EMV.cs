/*
 * Decodes BER-TLV style byte data into a solvodexDictionary that maps a prefixed hex tag to a hex
 * value string. TagParser walks the bytes with a shared, advancing position. The static ParseTags
 * drains it, renaming repeated tags so none are overwritten, and FlattenNestedTags re-parses
 * constructed tags recursively. Separate string helpers rewrite certain tag codes in a hex string
 * before parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace xCore.solvodexParse
{
    public static class EMV
    {
        /// <summary>
        /// Reads length bytes starting at startPosition and converts each one through ToChrW.
        /// </summary>
        public static string GetCharW(byte[] data, int startPosition, int length)
        {
            string text = "";
            int index = startPosition;
            while (index != length + startPosition)
            {
                text += new[] { data[index] }.ToChrW();
                index++;
            }
            return text;
        }

        /// <summary>
        /// Constructed values are decoded from hex and re-parsed with an empty tag prefix, so
        /// nested keys carry no prefix while top-level keys keep theirs. Results are written with
        /// the indexer, so a key met again later replaces the earlier value. Logs "Enter" and
        /// "Exit" around the call; on failure it throws the exception the logger returns.
        /// </summary>
        public static solvodexDictionary FlattenNestedTags(solvodexDictionary tlvData)
        {
            try
            {
                modLogger.Logger.Log("Enter");
                solvodexDictionary responseData = new solvodexDictionary();
                foreach (KeyValuePair<string, string> tagPair in tlvData)
                {
                    if (solvodexParse.ContainsConstructedData(tagPair.Key))
                    {
                        solvodexDictionary nestedData = ParseTags(solvodexExtensions.HexToBytes(tagPair.Value), 0, "");
                        foreach (KeyValuePair<string, string> nestedTagPair in FlattenNestedTags(nestedData))
                            responseData[nestedTagPair.Key] = nestedTagPair.Value;
                    }
                    else
                    {
                        responseData[tagPair.Key] = tagPair.Value;
                    }
                }

                return responseData;
            }
            catch (Exception err)
            {
                Exception ex = modLogger.Logger.LogException_LogOnly(err);
                throw ex;
            }
            finally { modLogger.Logger.Log("Exit"); }
        }

        /// <summary>
        /// data and position are public and mutable; each parse step advances position, so one
        /// instance is consumed in a single pass.
        /// </summary>
        public class TagParser
        {
            public byte[] data;
            public int position;

            public TagParser(byte[] data, int startPosition)
            {
                this.data = data;
                position = startPosition;
            }

            /// <summary>
            /// Replaces length bytes at position with dataToInsert and leaves position unchanged.
            /// Example: 10 bytes, position 4, length 2, inserting 3 bytes gives 11 bytes; the old
            /// bytes 6-9 move to 7-10.
            /// </summary>
            public void ModifyNext(int length, byte[] dataToInsert)
            {
                // New size is the old length minus the replaced bytes plus the inserted bytes.
                byte[] resized = new byte[data.Length + dataToInsert.Length - length];
                Array.Copy(data, resized, position);
                Array.Copy(dataToInsert, 0, resized, position, dataToInsert.Length);
                Array.Copy(data, position + length, resized, position + dataToInsert.Length, data.Length - position - length);
                data = resized;
            }

            /// <summary>
            /// Copies bytes without advancing position.
            /// </summary>
            public byte[] GetNext(int length)
            {
                byte[] bytes = new byte[length];
                Array.Copy(data, position, bytes, 0, length);
                return bytes;
            }

            /// <summary>
            /// Lazy: no bytes are read until enumeration, so parse exceptions surface inside the
            /// caller's loop.
            /// </summary>
            public IEnumerable<KeyValuePair<string, string>> ParseTags(string tagPrefix = "xTag")
            {
                KeyValuePair<string, string> item;
                while (ParseNext(tagPrefix, out item))
                    yield return item;
            }

            private bool ParseNext(string tagPrefix, out KeyValuePair<string, string> item)
            {
                item = default;
                try
                {
                    // Stops when no byte is left; a single remaining byte is returned by the
                    // end-byte branch below.
                    if (position >= data.Length)
                        return false;

                    // For multi-byte tags, the following bytes are appended to this first byte.
                    string tag = data[position].ToHex();

                    // byte end
                    if (position == data.Length - 1)
                    {
                        item = new KeyValuePair<string, string>("EndByte", data[position].ToHex());
                        position++;
                        return true;
                    }

                    // tag
                    if ((data[position] & 31) == 31)
                    {
                        position++;
                        tag += data[position].ToHex();

                        if (data[position] > 127)
                        {
                            position++;
                            tag += data[position].ToHex();
                        }
                    }

                    position++;

                    // len
                    int length = 0;

                    // Long form: the low seven bits count the following length bytes, read as
                    // big-endian hex. Example: 81 B4 gives length 180. An empty or over-long
                    // length field ends in the "(B)" message.
                    if ((data[position] & 128) == 128)
                    {
                        int dataLength = data[position] & (~128);
                        string buildData = "";
                        for (int i = 0, loopTo = dataLength - 1; i <= loopTo; i++)
                        {
                            position++;
                            buildData += data[position].ToHex();
                        }
                        try
                        {
                            length = Convert.ToInt32(buildData, 16);
                        }
                        catch (Exception ex)
                        {
                            modLogger.Logger.LogException_LogOnly(ex);
                            throw new Exception("Invalid chip read; try again (B).");
                        }
                    }
                    else
                    {
                        // Short form: the byte itself is the length, 0 to 127.
                        length = data[position];
                    }

                    // data
                    string buildTLV = "";
                    for (int i = 0, loopTo1 = length - 1; i <= loopTo1; i++)
                    {
                        position++;
                        buildTLV += data[position].ToHex();
                    }

                    // Moves past the last value byte, leaving position on the next tag. Example:
                    // 5A 02 12 34 yields key "xTag5A" with value "1234".
                    position++;

                    item = new KeyValuePair<string, string>(tagPrefix + tag, buildTLV);
                    return true;
                }
                catch (IndexOutOfRangeException ex)
                {
                    // Lengths that run past the end of data surface here and are rethrown as a
                    // chip-read error that wraps the original.
                    modLogger.Logger.LogException_LogOnly(ex);
                    throw new Exception("Invalid chip read; try again.", ex);
                }
                catch (Exception ex)
                {
                    modLogger.Logger.LogException_LogOnly(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Repeated tags are kept by AddWithDistinctKey rather than overwritten.
        /// </summary>
        public static solvodexDictionary ParseTags(this byte[] data, int startPosition = 0, string tagPrefix = "xTag")
        {
            var parser = new TagParser(data, startPosition);
            var parsedData = new solvodexDictionary();
            foreach (var tag in parser.ParseTags(tagPrefix))
            {
                AddWithDistinctKey(parsedData, tag);
            }

            return parsedData;
        }

        public static string DetectAndMapIdTechTags(string data)
        {
            // data example 95050000000032xxx87020000DFEE1400413530303130353330303137303131323839
            if (data.Contains("DFEE12", StringComparison.OrdinalIgnoreCase))
            {
                return MapIdTechTags(data);
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// Keys are matched case-insensitively; MapIdTechTags writes the replacement codes in lower
        /// case.
        /// </summary>
        private static Dictionary<string, string> idTechTagMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "5AA1", "DFEF6A" }, { "5AC1", "5A" }, { "57A1", "DFEF6B" }, { "9F6BC1", "9F6B" }, { "57C1", "57" } };

        /// <summary>
        /// Each mapping is a case-insensitive text replacement over the whole string. No TLV
        /// parsing is done, and length bytes are left as they are.
        /// </summary>
        public static string MapIdTechTags(string data)
        {
            foreach (KeyValuePair<string, string> pair in idTechTagMap)
            {
                if (data.Contains(pair.Key, StringComparison.OrdinalIgnoreCase))
                    data = data.Replace(pair.Key, pair.Value.ToLower(), StringComparison.OrdinalIgnoreCase);
            }

            return data;
        }

        /// <summary>
        /// The postfix counts up from empty through NzInt until the composed key is free, so an
        /// existing entry is never overwritten.
        /// </summary>
        public static void AddWithDistinctKey(solvodexDictionary destination, KeyValuePair<string, string> item)
        {
            string keyPostfix = "";
            while (destination.ContainsKey(item.Key + solvodexCore.IIfNotNull("_", keyPostfix)))
                keyPostfix = solvodexCore.Nz(solvodexCore.NzInt(keyPostfix) + 1);
            destination.Add(item.Key + solvodexCore.IIfNotNull("_", keyPostfix), item.Value);
        }
    }
}
