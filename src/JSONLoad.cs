/*
 * Downloads a text file when the component starts and hands the body to a listener that parses it
 * as XML and logs its structure. Start registers OnWWWDone on a new event before starting the
 * download coroutine, so the listener is in place when the text arrives, and OnDestroy removes it.
 * Parsing logs each child of the root and, one level down, each grandchild's name and attributes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Xml;
using Momo.Events;

public class JSONLoad : MonoBehaviour
{
	public const string GD_DOWNLOAD_URL = "https://drive.google.com/uc?export=download&id=";
	public const string URL_JSON = "YOUR_FILE_ID";

	private WWWEvent evt;

	protected IEnumerator Start()
	{
		evt = new WWWEvent();
		evt.AddListener( OnWWWDone );

		yield return StartCoroutine( LoadJSON( GD_DOWNLOAD_URL + URL_JSON ) );
	}

	protected void OnDestroy()
	{
		evt.RemoveListener( OnWWWDone );
	}

	IEnumerator LoadJSON( string url, UnityAction<string> action = null )
	{
		using( WWW www = new WWW( url ) )
		{
			yield return www;
			// A failed request is only logged, and the listener is not invoked.
			if( !string.IsNullOrEmpty( www.error ) )
			{
				Debug.Log( "www: " + www.error );
			}
			else
			{
				evt.Invoke( www.text );
			}
		}

		yield return null;
	}

	void OnWWWDone( string result )
	{
		Debug.Log( "OnWWWDone: " + result );

		XmlDocument xdoc = new XmlDocument();
		// With no resolver, references to external resources in the document are not resolved.
		xdoc.XmlResolver = null;
		xdoc.LoadXml( result );

		XmlElement root = xdoc.DocumentElement;

		string rootName = root.NodeType.ToString();

		if( root.HasChildNodes )
		{
			for( XmlNode node = root.FirstChild; node != null; node = node.NextSibling )
			{
				Debug.Log( string.Format( "name: {0}, NodeType: {1}", node.Name, node.NodeType.ToString() ) );

				if( node.HasChildNodes )
				{
					for( int i = 0; i < node.ChildNodes.Count; i++ )
					{
						XmlNode child = node.ChildNodes[ i ];

						Debug.Log( string.Format( "name: {0}", child.Name ) );
						for( int j = 0; child.Attributes != null && j < child.Attributes.Count; j++ )
						{
							XmlAttribute attrs = child.Attributes[ j ];
							Debug.Log( string.Format( "name: {0}, value: {1}", attrs.Name, attrs.Value ) );
						}
					}
				}
			}
		}
	}
}
