/*
 * Guesses the text encoding of a byte array through checks in a fixed order, returning the first
 * match or null. Any byte up to 0x06, 0x7F or 0xFF marks the data: it is reported as
 * Encoding.Unicode if some 0x00 is followed by a byte up to 0x7F, otherwise as null. Bytes all
 * below 0x80 with no 0x1B give ASCII. Certain sequences starting at 0x1B give code page 50220.
 * Otherwise, byte pairs and triples fitting three multibyte patterns are counted, and the strictly
 * largest count picks the result.
 */
using System.Text;
using UnityEngine;

public class StringEncodeManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	public static Encoding GetCode(byte[] bytes) {
	    int      len = bytes.Length;
	    byte   b1, b2, b3, b4;
	
	    // UTF-16
	    bool   ng = false;
	    // One flagged byte is enough to skip every later check; without a 0x00 followed by a byte
	    // up to 0x7F the result is null.
	    for (int i=0; i<len; i++) {
	        b1 = bytes[i];
	        if (b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF) {
	            // UTF-16LEか？
	            ng = true;
	            if (b1 == 0x00 && i < len-1 && bytes[i+1] <= 0x7F) {
	                return Encoding.Unicode;
	            }
	        }
	    }
	    if (ng) return null;
	
	    // JIS
	    bool jis = true;
        // An empty array passes both loops and is reported as ASCII.
        for (int i = 0; i < len; i++)
        {
	        b1 = bytes[i];
	        if (b1 == (byte)0x1B || 0x80<=b1) {
	            jis = false; break;
	        }
	    }
	    if (jis) return Encoding.ASCII;
	
	
	    // JIS, EUC-JP, SJIS
	    for (int i=0; i<len-2; i++) {
	        b1 = bytes[i+0];
	        b2 = bytes[i+1];
	        b3 = bytes[i+2];
	        if (b1 == (byte)0x1B) {
	            if (b2 == (byte)0x24 && b3 == (byte)0x40) {
	                return Encoding.GetEncoding(50220);
	            }
	            else if (b2 == (byte)0x24 && b3 == (byte)0x42) {
	                return Encoding.GetEncoding(50220);
	            }
	            else if (b2 == (byte)0x28) {
	                if (b3 == (byte)0x42 || b3 == (byte)0x4A) {
	                    return Encoding.GetEncoding(50220);
	                }
	            }
	            if (b2 == (byte)0x28 && b3 == (byte)0x49) {
	                return Encoding.GetEncoding(50220);
	            }
	            else if (i < len-3) {
	                b4 = bytes[i+3];
	                if (b2 == (byte)0x24 && b3 == (byte)0x28 && b4 == (byte)0x44) {
	                    return Encoding.GetEncoding(50220);
	                }
	                else if (i < len-5 &&
	                         b2 == (byte)0x26 && b3 == (byte)0x40 && 
	                         b4 == (byte)0x1B && bytes[i+4] == (byte)0x24 && bytes[i+5] == (byte)0x42) {
	                    return Encoding.GetEncoding(50220);
	                }
	            }
	        }
	    }
	
	    // JIS, EUC-JP
	    int sjis = 0;
	    int euc  = 0;
	    int utf8 = 0;
	    // Each counting loop adds the length of every match and skips past it, so counts are in
	    // bytes and no byte is reused within one loop. The three loops run independently over the
	    // same data.
	    for (int i=0; i<len-1; i++) {
	        b1 = bytes[i+0];
	        b2 = bytes[i+1];
	        if (((0x81<=b1 && b1<=0x9F) || (0xE0<=b1 && b1<=0xFC)) &&
	            ((0x40<=b2 && b2<=0x7E) || (0x80<=b2 && b2<=0xFC))) {
	            sjis += 2;
	            i++;
	        }
	    }
	    for (int i=0; i<len-1; i++) {
	        b1 = bytes[i+0];
	        b2 = bytes[i+1];
	        if (((0xA1<=b1 && b1<=0xFE) && (0xA1<=b2 && b2<=0xFE)) ||
	            (b1 == 0x8E && (0xA1<=b2 && b2<=0xDF))) {
	            euc += 2;
	            i++;
	        }
	        else if (i<len-2) {
	            b3 = bytes[i+2];
	            if (b1 == 0x8F && (0xA1<=b2 && b2<=0xFE) &&
	                (0xA1<=b3 && b3<=0xFE)) {
	                euc += 3;
	                i+=2;
	            }
	        }
	    }
	    for (int i=0; i<len-1; i++) {
	        b1 = bytes[i+0];
	        b2 = bytes[i+1];
	        if ((0xC0<=b1 && b1<=0xDF) && (0x80<=b2 && b2<=0xBF)) {
	            utf8 += 2;
	            i++;
	        }
	        else if (i<len-2) {
	            b3 = bytes[i+2];
	            if ((0xE0<=b1 && b1<=0xEF) && (0x80<=b2 && b2<=0xBF) &&
	                (0x80<=b3 && b3<=0xBF)) {
	                utf8 += 3;
	                i+=2;
	            }
	        }
	    }
	
        // A strict maximum is required, so ties such as six bytes counted for two patterns, or all
        // counts zero, return null.
        if (euc > sjis && euc > utf8)
        {
	        return Encoding.GetEncoding(51932);
	    }
        else if (sjis > euc && sjis > utf8)
        {
	        return Encoding.GetEncoding(932);
	    }
        else if (utf8 > euc && utf8 > sjis)
        {
	        return Encoding.UTF8;
	    }

        return null;
	}
}
