/*
 * Keeps one TCP connection to the server for the whole game and turns its traffic into packets run
 * on the main thread. Socket callbacks run on worker threads and touch shared state only under
 * sync: they append decoded packets to the queue, flag a new connection or record a loss. Update
 * copies and clears those flags under the lock, then sends the hello and login after a connect,
 * starts a reconnect after a loss or a ping timeout, and finally runs the queued packets in order.
 * Each callback compares its socket with the current one, so results from a replaced socket are
 * ignored. The request methods each wrap their arguments in a packet and pass it to send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class NetworkManagerAsync : MonoBehaviour {
	/// <summary>
	/// Sent in PacketHello after every successful connect.
	/// </summary>
	public const int BUILDID = 203;
	/// <summary>
	/// The size of the receive buffer that each connection gets in its StateObject.
	/// </summary>
	private const int BUFFER_SIZE = 8192;
	/// <summary>
	/// Seconds allowed between setLastPing calls. The check only runs once a ping has been recorded
	/// (lastPingTime &gt; 0).
	/// </summary>
	private const float PING_TIMEOUT = 60f;

	public static NetworkManagerAsync instance;
	/// <summary>
	/// When true, reconnect still disconnects but neither connects again nor shows the reconnect
	/// box.
	/// </summary>
	public bool stopReconnect;

	/// <summary>
	/// Guards queue, socket, codec, connected, justConnected, lostType and lostException, which are
	/// shared between socket callbacks and the main thread.
	/// </summary>
	private readonly object sync = new object();
	private readonly List<Packet> queue = new List<Packet>();
	private Socket socket;
	private bool connected;
	/// <summary>
	/// Set by onConnect and consumed once by Update, so that the hello and login go out from the
	/// main thread.
	/// </summary>
	private bool justConnected;
	private PacketCodec codec;
	private PacketContext packetContext;
	private bool blockProcessing;
	/// <summary>
	/// A pending loss recorded by lose. Update consumes it, and null means there is nothing to
	/// handle.
	/// </summary>
	private ReconnectType? lostType;
	private Exception lostException;
	private float lastPingTime;

	/// <summary>
	/// The first instance survives scene loads. A later duplicate removes only this component, not
	/// its object.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(this);
		}
	}

	void OnDestroy() {
		if (instance == this) {
			disconnect(true);
			instance = null;
		}
	}

	void Update() {
		ReconnectType? lost;
		Exception ex;
		bool hello;
		// Taking and clearing the flags in one locked step means each connect or loss is handled
		// exactly once.
		lock (sync) {
			lost = lostType;
			ex = lostException;
			lostType = null;
			hello = justConnected;
			justConnected = false;
		}
		if (hello) {
			// Each new connection clears any block on packet processing that was left from before.
			blockProcessing = false;
			send(new PacketHello(BUILDID.ToString()));
			if (RevisionManager.Instance != null) {
				// The revision diff is loaded before the login packet is queued for sending.
				RevisionManager.loadDiff(getPacketContext());
				RevisionManager.startDiff();
			}
			Account account = AccountManager.getDefaultAccount();
			if (account != null) {
				send(new PacketStartLogin(account.Login, account.Password));
			}
		}
		// A recorded loss takes precedence over the ping timeout. Both use reconnect(false), which
		// shows the reconnect box instead of connecting at once.
		if (lost != null) {
			reconnect(false, lost.Value, ex);
		} else if (lastPingTime > 0 && Time.realtimeSinceStartup - lastPingTime > PING_TIMEOUT) {
			reconnect(false, ReconnectType.PING, null);
		}
		// Packets are taken one at a time under the lock and run outside it, so worker callbacks
		// are not held up while doJob runs. A job that calls setBlockProcessing(true) stops the
		// loop after itself, and the remaining packets wait for later frames.
		while (!blockProcessing) {
			Packet packet;
			lock (sync) {
				if (queue.Count == 0) {
					break;
				}
				packet = queue[0];
				queue.RemoveAt(0);
			}
			try {
				if (RevisionManager.Instance != null) {
					RevisionManager.handleDiff(packet);
				}
				packet.doJob(getPacketContext());
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}

	#region connection
	/// <summary>
	/// Does nothing while a socket exists and is either still connecting or connected and alive.
	/// Otherwise it replaces the socket and the codec, so any partial text from the old stream is
	/// dropped. A synchronous BeginConnect failure is recorded as a CONNECT loss on the new socket.
	/// </summary>
	public void connectShedule() {
		lock (sync) {
			if (socket != null && (!connected || SocketExtensions.IsConnected(socket))) {
				return;
			}
			closeSocket();
			socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			codec = new PacketCodec();
			try {
				socket.BeginConnect(ConnectUrl.URL.ip, ConnectUrl.URL.port, onConnect, new StateObject(BUFFER_SIZE, socket));
			} catch (Exception ex) {
				lose(socket, ReconnectType.CONNECT, ex);
			}
		}
	}

	/// <summary>
	/// Always disconnects first while keeping queued packets. With immediately it connects again
	/// now, otherwise it only shows the reconnect box.
	/// </summary>
	public void reconnect(bool immediately, ReconnectType type, Exception ex) {
		Debug.Log("reconnect " + type + (ex != null ? ": " + ex.Message : ""));
		disconnect(false);
		if (stopReconnect) {
			return;
		}
		if (immediately) {
			connectShedule();
		} else {
			ScreenMsgBox.showReconnect();
		}
	}

	public void reconnectAgain() {
		connectShedule();
	}

	/// <summary>
	/// Clearing lostType means a loss recorded earlier will not set off another reconnect. Setting
	/// lastPingTime to 0 pauses the ping timeout until the next ping.
	/// </summary>
	public void disconnect(bool clearQueue) {
		lock (sync) {
			closeSocket();
			lostType = null;
			if (clearQueue) {
				queue.Clear();
			}
		}
		lastPingTime = 0;
	}

	/// <summary>
	/// Drops the connection and every unprocessed packet before showing the level named "Simul".
	/// </summary>
	public void simulEnter() {
		disconnect(true);
		getPacketContext().showLevel("Simul");
	}

	/// <summary>
	/// Every caller holds sync. Closing the socket makes its pending callbacks fail, and their lose
	/// calls are then ignored because the socket is no longer current.
	/// </summary>
	private void closeSocket() {
		if (socket != null) {
			socket.Close();
			socket = null;
		}
		connected = false;
		justConnected = false;
	}

	/// <summary>
	/// A failure is recorded only for the current socket. For example, a late receive error from a
	/// socket already replaced by connectShedule changes nothing.
	/// </summary>
	private void lose(Socket lostSocket, ReconnectType type, Exception ex) {
		lock (sync) {
			if (lostSocket == socket) {
				closeSocket();
				lostType = type;
				lostException = ex;
			}
		}
	}

	/// <summary>
	/// Runs on a worker thread when the connect attempt completes.
	/// </summary>
	private void onConnect(IAsyncResult ar) {
		StateObject so = (StateObject) ar.AsyncState;
		try {
			so.socket.EndConnect(ar);
		} catch (Exception ex) {
			lose(so.socket, ReconnectType.CONNECT, ex);
			return;
		}
		lock (sync) {
			// If connectShedule or disconnect replaced the socket while it was connecting, this
			// result is discarded.
			if (so.socket != socket) {
				return;
			}
			connected = true;
			justConnected = true;
		}
		// Starts the receive loop. Each successful onReceive posts the next receive.
		receive(so);
	}

	private void receive(StateObject so) {
		try {
			so.socket.BeginReceive(so.bytes, 0, so.bytes.Length, SocketFlags.None, onReceive, so);
		} catch (Exception ex) {
			lose(so.socket, ReconnectType.ERROR, ex);
		}
	}

	private void onReceive(IAsyncResult ar) {
		StateObject so = (StateObject) ar.AsyncState;
		try {
			int count = so.socket.EndReceive(ar);
			// A read of zero bytes means the server closed the connection, which is recorded as an
			// ERROR loss.
			if (count <= 0) {
				lose(so.socket, ReconnectType.ERROR, null);
				return;
			}
			lock (sync) {
				if (so.socket != socket) {
					return;
				}
				// Decoding under the lock, after the socket check, keeps packets from an old
				// connection out of the queue. The codec holds any incomplete packet text until
				// the next read.
				queue.AddRange(codec.read(so.bytes, count));
			}
		} catch (Exception ex) {
			lose(so.socket, ReconnectType.ERROR, ex);
			return;
		}
		receive(so);
	}

	/// <summary>
	/// Encoding happens outside the lock. While connecting or after a loss the packet is dropped
	/// with a warning rather than kept for later.
	/// </summary>
	private void send(Packet packet) {
		byte[] bytes = Encoding.UTF8.GetBytes(PacketCodec.encode(packet));
		lock (sync) {
			if (!connected) {
				Debug.LogWarning("Not connected, " + packet.GetType().Name + " is dropped");
				return;
			}
			try {
				// The socket is passed as state so that onSend reports a failure against the
				// socket that actually sent.
				socket.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, onSend, socket);
			} catch (Exception ex) {
				lose(socket, ReconnectType.ERROR, ex);
			}
		}
	}

	private void onSend(IAsyncResult ar) {
		Socket s = (Socket) ar.AsyncState;
		try {
			s.EndSend(ar);
		} catch (Exception ex) {
			lose(s, ReconnectType.ERROR, ex);
		}
	}
	#endregion

	#region processing
	/// <summary>
	/// While this is true, Update runs no packets but keeps everything already queued.
	/// </summary>
	public void setBlockProcessing(bool block) {
		blockProcessing = block;
	}

	public int getQueryLength() {
		lock (sync) {
			return queue.Count;
		}
	}

	/// <summary>
	/// Uses a fresh codec so the connection's partial-packet buffer is untouched, and puts the
	/// parsed packets ahead of everything received from the socket. Any incomplete trailing text is
	/// lost with that temporary codec.
	/// </summary>
	public void addPackets(string packets) {
		lock (sync) {
			queue.InsertRange(0, new PacketCodec().read(packets));
		}
	}

	/// <summary>
	/// Created on first use. Its screenManager is filled in again whenever it is null.
	/// </summary>
	public PacketContext getPacketContext() {
		if (packetContext == null) {
			packetContext = new PacketContext(this, ScreenManager.Instance);
		}
		if (packetContext.screenManager == null) {
			packetContext.screenManager = ScreenManager.Instance;
		}
		return packetContext;
	}

	/// <summary>
	/// Finds the fight components in the scene with FindObjectOfType, and needs a FightGuiManager
	/// and a ScreenFight.Instance to exist.
	/// </summary>
	public void SetFightComponentsToContext() {
		FightGuiManager fightGuiManager = FindObjectOfType<FightGuiManager>();
		getPacketContext().setFightComponents(FindObjectOfType<FightHeroManager>(), FindObjectOfType<FightStateManager>(),
			fightGuiManager, FindObjectOfType<FightAmunitionManager>());
		fightGuiManager.setFightControl(ScreenFight.Instance.fightControl);
	}

	/// <summary>
	/// Restarts the PING_TIMEOUT window from now.
	/// </summary>
	public void setLastPing(int packetId) {
		lastPingTime = Time.realtimeSinceStartup;
	}

	public void startRevision(long revisionId) {
		send(new PacketRevision(revisionId));
	}
	#endregion

	#region requests
	public void sendContactsRequest(int fromIndex, int count, bool friends) {
		send(new PacketContactsRequest(fromIndex, count, false, friends, false));
	}

	public void sendAction(int blowId) {
		send(new PacketFightAction(blowId));
	}

	public void sendActionPot(long thingId) {
		send(new PacketFightActionPot(thingId));
	}

	public void sendActionShield(bool shield) {
		send(new PacketFightActionShield(shield));
	}

	public void sendFightAppResume() {
		send(new PacketFightAppResume());
	}

	public void sendFightLeave(int mode) {
		send(new PacketFightLeave(mode));
	}

	public void sendFightResultOk() {
		send(new PacketFightResultOk());
	}

	public void sendFightJoin(long fightId) {
		send(new PacketFightJoin(fightId));
	}

	public void sendFightListRequest(bool duel) {
		send(new PacketFightListRequest(duel));
	}

	public void sendFightDetailsRequest(long fightId, PacketFightDetailingRequest.Type type) {
		send(new PacketFightDetailingRequest(fightId, type));
	}

	public void sendFightDetailsRequest(long fightId, bool duel) {
		// duel true asks for DUELS details, otherwise MOB details.
		sendFightDetailsRequest(fightId, duel ? PacketFightDetailingRequest.Type.DUELS : PacketFightDetailingRequest.Type.MOB);
	}

	public void sendAttackMonster(int locationId, long monsterId) {
		send(new PacketAttackMonster(locationId, monsterId));
	}

	public void sendDuelStart(bool publicFight) {
		// The cast gives the conditional a common type of Packet.
		send(publicFight ? (Packet) new PacketDuelsStartPublic() : new PacketDuelsStartPrivate());
	}

	public void sendDuelCancelRequest() {
		send(new PacketDuelsCancelRequest());
	}

	public void sendVote(long userId, PacketVote.Vote vote) {
		send(new PacketVote(userId, vote));
	}

	public void sendAppState(PacketAppState.State state) {
		send(new PacketAppState(state));
	}

	public void sendResourcesLoaded(int level) {
		send(new PacketResourcesLoaded(level));
	}

	public void sendLocationEnter(int locationId) {
		send(new PacketLocationEnter(locationId));
	}

	public void sendLocationNotify(int locationId) {
		send(new PacketLocationNotify(locationId));
	}

	public void sendQuestAction(int questId, int buttonNumber, int locationId) {
		send(new PacketQuestButtonPress(questId, buttonNumber, locationId));
	}

	/// <summary>
	/// Schedules the check as a coroutine on this object.
	/// </summary>
	public void sendDelayedQuestCheck(long secondInterval) {
		StartCoroutine(questCheck(secondInterval));
	}

	private IEnumerator questCheck(long secondInterval) {
		yield return new WaitForSeconds(secondInterval);
		// The location id is read when the delay ends, not when the check was scheduled.
		send(new PacketQuestsCheck(ScreenParent.getLocationId()));
	}

	public void sendMsgBoxAction(int msgBoxId, int buttonId) {
		send(new PacketMsgBoxAction(msgBoxId, buttonId));
	}

	public void sendLogin(string name, string login, string password, int level, bool init) {
		send(new PacketLogin(name, login, password, level, init));
	}

	public void sendLoginList(string email, List<Account> accounts) {
		send(new PacketLoginList(email, accounts));
	}

	public void sendStartNew(int characterId) {
		send(new PacketStartNew(characterId));
	}

	public void sendStartNewReg(string name, string email) {
		send(new PacketStartNewRegistration(name, email));
	}

	public void sendEmailRequest(string email) {
		send(new PacketEmail(email));
	}

	public void sendEmailPin(string pin) {
		send(new PacketEmailPin(pin));
	}

	public void sendEmailPinReset() {
		send(new PacketEmaiPinReset());
	}

	public void sendProfileConf(int hunter, int invite, int message, int messagePush) {
		send(new PacketProfileConf(hunter, invite, message, messagePush));
	}

	public void sendReadNews() {
		send(new PacketNewsRead());
	}

	public void sendThingBuy(int locationId, int typeId, int count, bool wear) {
		send(new PacketThingBuy(locationId, typeId, count, wear));
	}

	public void sendThingSell(int locationId, long thingId) {
		send(new PacketThingSell(locationId, thingId));
	}

	public void sendThingRepair(long thingId, int cost, int depreciation) {
		send(new PacketThingRepair(thingId, cost, depreciation));
	}

	public void sendThingWeared(List<long> weared) {
		send(new PacketThingsWeared(weared));
	}

	public void sendChatStart(int chatId) {
		send(new PacketChatStart(chatId));
	}

	public void sendChatStop() {
		send(new PacketChatStop());
	}

	public void sendChatMessage(int chatId, string message) {
		send(new PacketChatMessage(chatId, message));
	}

	public void sendChatUserList(int chatId) {
		send(new PacketChatUserListRequest(chatId));
	}

	public void sendBanGive(int chatId, long msgId, int banId) {
		send(new PacketBanGive(chatId, msgId, banId));
	}

	public void sendUserRequest(long userId) {
		send(new PacketCharacterOtherRequest(userId));
	}

	public void sendFriendRequest(long userId) {
		send(new PacketFriendRequest(userId));
	}

	public void sendFriendRemove(long userId) {
		send(new PacketFriendRemove(userId));
	}

	public void sendIgnoreListAdd(long userId) {
		send(new PacketIgnoreListAdd(userId));
	}

	public void sendIgnoreListRemove(long userId) {
		send(new PacketIgnoreListRemove(userId));
	}

	public void sendMail(long userId, string text) {
		send(new PacketMailSend(userId, text));
	}

	public void sendMailThreadOpen(long id) {
		send(new PacketMailThreadOpen(id));
	}

	public void sendMailThreadRead(long id) {
		send(new PacketMailThreadRead(id));
	}

	public void sendMailThreadClear(long id) {
		send(new PacketMailThreadClear(id));
	}

	public void sendMailThreadRemove(long id) {
		send(new PacketMailThreadRemove(id));
	}

	public void sendTopRequest(int level, bool online, int first, int count, bool tournament) {
		send(new PacketTopRequest(level, online, first, count, tournament));
	}

	public void sendTournamentStateRequest(int type) {
		send(new PacketTournamentStateRequest(type));
	}

	public void sendTournamentRegister(int tournamentId, bool state) {
		send(new PacketTournamentRegister(tournamentId, state));
	}

	public void sendTournamentHeroRequest() {
		send(new PacketTournamentRegister());
	}

	public void sendClanCreate(string name) {
		send(new PacketClanCreate(name));
	}

	public void sendClanLeave(bool cancel) {
		send(new PacketClanLeave(cancel));
	}

	/// <summary>
	/// Invite and cancel share one packet type. The second argument is the cancel flag.
	/// </summary>
	public void sendClanInvite(long userId) {
		send(new PacketClanInvite(userId, false));
	}

	public void sendClanInviteCancel(long userId) {
		send(new PacketClanInvite(userId, true));
	}

	public void sendClanAssign(long userId, PacketClanAssign.AssignType assignType) {
		send(new PacketClanAssign(userId, assignType));
	}

	public void sendClanPursePay(int gold) {
		send(new PacketClanPursePay(gold));
	}

	public void sendClanTotemBuy() {
		send(new PacketClanTotemBuy());
	}

	public void sendClanListRequest(bool own, int first, int count) {
		send(new PacketClanListRequest(own, first, count));
	}

	public void sendClanInfoRequest(int clanId) {
		send(new PacketClanInfoRequest(clanId));
	}

	public void sendClanFightsRequest() {
		send(new PacketClanFightsRequest());
	}

	public void sendClanRobberyStart() {
		send(new PacketClanRobberyStart());
	}

	public void sendClanRobberyCancel() {
		send(new PacketClanRobberyCancel());
	}

	public void sendLandRequest(int locationId) {
		send(new PacketLandRequest(locationId));
	}

	public void sendLandAction(PacketLandAction.Type action) {
		send(new PacketLandAction(action));
	}

	public void sendChangePlata(int sum) {
		send(new PacketBankPlatExchange(sum));
	}

	public void sendQiwiPurchase(string phoneNumber, int priceId) {
		send(new PacketBankQiwiPurchase(phoneNumber, priceId));
	}

	public void sendMCPurchase(string phoneNumber, int priceId) {
		send(new PacketBankMCPurchase(phoneNumber, priceId));
	}

	public void sendWebMoneyPurchase(string purse, int priceId) {
		send(new PacketBankWebMoneyPurchase(purse, priceId));
	}
	#endregion
}
