/*
 * Carries the state of one asynchronous socket operation: the socket, a fixed-size receive buffer,
 * a MemoryStream that collects data, and a callback that takes this object.
 */
using System.Net.Sockets;
using System.IO;

public class StateObject {
    public Socket socket;
    public byte[] bytes;
    public MemoryStream ms;
    public Action action;
    
    public delegate void Action(StateObject so);
    
    public StateObject(int bufferSize, Socket socket, Action a, MemoryStream ms) {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = ms;
        this.action = a;
    }
    
    public StateObject(int bufferSize, Socket socket, Action a) {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = new MemoryStream();
        this.action = a;        
    }
    
    /// <summary>
    /// This form leaves action null.
    /// </summary>
    public StateObject(int bufferSize, Socket socket) {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = new MemoryStream();
    }
}
