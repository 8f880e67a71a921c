// Stand-in for Plugin.Connectivity: connected unless a test says otherwise through CrossConnectivity.SetConnected.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	/// <summary>
	/// Only WiFi and Other are defined here, while the plugin's ConnectionType also lists Cellular,
	/// Desktop, Wimax and Bluetooth.
	/// </summary>
	public enum ConnectionType
	{
		WiFi,
		Other
	}

	public class ConnectivityChangedEventArgs : EventArgs
	{
		public bool IsConnected { get; set; }
	}

	public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

	public interface IConnectivity
	{
		bool IsConnected { get; }
		IEnumerable<ConnectionType> ConnectionTypes { get; }
		Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
		event ConnectivityChangedEventHandler ConnectivityChanged;
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		static readonly Connectivity _Current = new Connectivity();

		public static IConnectivity Current
		{
			get { return _Current; }
		}

		/// <summary>Changes the connection state and raises ConnectivityChanged when it differs.</summary>
		public static void SetConnected(bool pConnected)
		{
			_Current.SetConnected(pConnected);
		}

		class Connectivity : IConnectivity
		{
			bool _IsConnected = true;

			public event ConnectivityChangedEventHandler ConnectivityChanged;

			public bool IsConnected
			{
				get { return _IsConnected; }
			}

			public IEnumerable<ConnectionType> ConnectionTypes
			{
				get { return _IsConnected ? new[] { ConnectionType.WiFi } : new ConnectionType[0]; }
			}

			/// <summary>No network is probed: a host counts as reachable while connected.</summary>
			public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
			{
				return Task.FromResult(_IsConnected);
			}

			public void SetConnected(bool pConnected)
			{
				if (_IsConnected == pConnected)
					return;
				_IsConnected = pConnected;
				ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = pConnected });
			}
		}
	}
}
