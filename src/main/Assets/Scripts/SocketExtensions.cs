/*
 * Checks whether a socket is still connected by sending zero bytes. Success or a would-block error
 * counts as connected, and any other socket error as not.
 */
using System;
using System.Net.Sockets;

public static class SocketExtensions {
    public static bool IsConnected(Socket s) {
        try {
            s.Send(new byte[0], 0, SocketFlags.None);
            return true;
        } catch(SocketException e) {
            if (e.NativeErrorCode.Equals(10035)) // socket error 10035: would block
            return true; else return false;
        }
    }
}
