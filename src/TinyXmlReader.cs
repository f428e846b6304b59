/*
 * Steps through an XML string one tag at a time. It exposes the tag name and whether the tag opens
 * or closes, and for an opening tag the trimmed text up to the next tag.
 */
using UnityEngine;

public class TinyXmlReader {
	
	private int idx;
	public bool isOpeningTag;
	private string xmlString = "";
	public string tagName = "";
	public string content = "";
	
	public TinyXmlReader(string newXmlString)
	{
		xmlString = newXmlString;
	}
	
	private int IndexOf(char ch, int start)
	{
		for(int pos = start; pos < xmlString.Length; pos++)
		{
			if(xmlString[pos] == ch)	return pos;
		}
		return -1;
	}
	
	public bool Read()
	{
		if(idx > -1)
			idx = xmlString.IndexOf("<", idx);
		if(idx == -1)	return false;
		idx++;
		
		// For "<a x='1'>hi</a>", tagEnd is 8, the space at 2 ends the name "a", and content is
		// "hi"; the next call reads "/a" as a closing "a".
		int tagEnd = IndexOf('>', idx);
		int nameEnd = IndexOf(' ', idx);
		if(nameEnd == -1 || tagEnd < nameEnd)
			nameEnd = tagEnd;
		if(tagEnd == -1)	return false;
		
		tagName = xmlString.Substring(idx, nameEnd - idx);
		idx = tagEnd;
		
		if(tagName.StartsWith("/"))
		{
			isOpeningTag = false;
			tagName = tagName.Remove(0, 1);
		}
		else
		{
			isOpeningTag = true;
		}
		
		if(isOpeningTag)
		{
			int nextTag = xmlString.IndexOf("<", idx);
			if(nextTag == -1)	return false;
			
			content = xmlString.Substring(idx + 1, nextTag - idx - 1);
			content = content.Trim();
		}
		return true;
	}
	
	public bool Read(string endingTag)
	{
		bool result = Read();
		// A closing endingTag makes this return false, so a read loop stops at the end of that
		// element.
		if(tagName == endingTag && !isOpeningTag)
			result = false;
		return result;
	}
}
