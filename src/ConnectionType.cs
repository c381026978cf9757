/*
 * Holds the one shared connection state, which is read and set through Instance.
 */
using UnityEngine;

public class ConnectionType
{
	public enum CType
	{
		Connecting,
		Online,
		Offline
	}

	public CType Type;

	public static readonly ConnectionType Instance = new ConnectionType();

	private ConnectionType()
	{
	}
}
