/*
 * Turns an array of comma-separated battle log lines into step objects and keeps up to three
 * parsed steps buffered ahead of playback in a queue. init resets the read positions and fills the
 * buffer. Each DequeueSequenceBase tops the buffer up from the array before taking the front step,
 * so parsing never runs more than three steps ahead. Lines whose first field names no step class
 * are read but take no buffer slot. Attack and recovery lines build a class chosen at parse time
 * by the static log format number.
 */
using System.Collections.Generic;
using Evmelio.Common;

namespace Evmelio.Manager.Battle
{
	using Evmelio.DataModel.Battle;
	public class BattleSequenceManager : SingletonMonoBehaviour<BattleSequenceManager>
	{
		private const int QUELE_SIZE = 3;   // 1個のキューを作るのに必要な配列の数

		public const string BEFORE_SKILL = "before_skill";
		public const string ATTACK = "attack";
		public const string RECOVERY = "recovery";
		public const string DEAD = "dead";
		public const string WAIT = "wait";
		public const string MOVE_TOP = "move_top";
		public const string ATTACK_SKILL = "attack_skill";
		public const string DEFENSE_SKILL = "defense_skill";
		public const string END = "end";
		public const string TURN = "turn";
		public const string ICON = "icon";
		public const string ICON_END = "icon_end";

		/// <summary>
		/// This is read when each line is parsed, so a change after init affects only lines parsed
		/// afterwards; steps already buffered keep their class.
		/// </summary>
		public static int LogFormatVersion { get { return _LogFormat; } set { _LogFormat = value; } }
		
		private Queue<SequenceBase> SequenceInstanceQueue = new Queue<SequenceBase>(QUELE_SIZE);
		/// <summary>
		/// Starts at 1 and rises by one per dequeue, so it counts steps handed out, not positions
		/// in SequenceStrList.
		/// </summary>
		private int seqenceIndex;
		/// <summary>
		/// Next unread entry of SequenceStrList; it also advances past lines that build no step.
		/// </summary>
		private int sequenceStrIndex;
		private string[] SequenceStrList;

		private static int _LogFormat = 0;
		private static int _ShortenMaxSequences = 0;
		public static int ShortenMaxSequences { get { return _ShortenMaxSequences; } }

		private static bool _Display3d = true;
		public static bool Display3d { get { return _Display3d; } set { _Display3d = value; } }

		/// <summary>
		/// This is the raw line count, including skipped lines, so it can exceed the number of
		/// steps ever dequeued.
		/// </summary>
		public int Count { get { return SequenceStrList.Length; } }
		public int Index { get { return seqenceIndex; } }

		//---------------------------------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// 初めにparamListの配列から3個分を取得してキューに積んでおく
		/// </summary>
		/// <param name="paramList"></param>
		public void init( string[] paramList, int shortenMaxSequences_ = 0 )
		{
			seqenceIndex = 1;
			sequenceStrIndex = 0;
			SequenceInstanceQueue = new Queue<SequenceBase>(QUELE_SIZE);

			SequenceStrList = paramList;
			_ShortenMaxSequences = shortenMaxSequences_;

			// Example: with lines turn, wait, attack, dead, all four are read and the queue holds
			// turn, attack, dead.
			while( SequenceInstanceQueue.Count < QUELE_SIZE && sequenceStrIndex < SequenceStrList.Length ) {
				SequenceBase sequence = ParseAndPreFetch( SequenceStrList[ sequenceStrIndex++ ] );
				if( sequence != null ) SequenceInstanceQueue.Enqueue( sequence );
			}
		}


		/// <summary>
		/// シーケンスリストをリロードして不足分をキューに追加
		/// </summary>
		public void ReloadSequence()
		{
			while( SequenceInstanceQueue.Count < QUELE_SIZE && sequenceStrIndex < SequenceStrList.Length ) {
				SequenceBase sequence = ParseAndPreFetch( SequenceStrList[ sequenceStrIndex++ ] );
				if( sequence != null ) SequenceInstanceQueue.Enqueue( sequence );
			}
		}


		/// <summary>
		/// 実行できるシーケンスがキューに残っているか
		/// </summary>
		/// <returns>キューが空でなければtrue</returns>
		public bool hasSequenceBase()
		{
			return SequenceInstanceQueue.Count > 0 ? true : false;
		}


		/// <summary>
		/// シーケンスを実行させるため一つ取り出す
		/// </summary>
		/// <returns>The sequence base.</returns>
		public SequenceBase DequeueSequenceBase()
		{
			// When the queue is already full this reads nothing, and the slot freed by this
			// dequeue is filled on the next call. On an empty queue Queue.Dequeue throws, so
			// hasSequenceBase should be checked first.
			ReloadSequence();
			seqenceIndex++;
			return SequenceInstanceQueue.Dequeue();
		}

		/// <summary>
		/// 次のキューの状態確認に使用
		/// </summary>
		/// <returns>The sequence base.</returns>
		public SequenceBase PeekSequenceBase()
		{
			// Unlike dequeue this does not refill, and it throws on an empty queue.
			return SequenceInstanceQueue.Peek();
		}

		/// <summary>
		/// 文字列の分解とデータを持つインスタンスの生成
		/// </summary>
		/// <returns>生成したシーケンス</returns>
		/// <param name="param">Parameter.</param>
		private SequenceBase ParseAndPreFetch( string param )
		{
			string[] paramList = param.Split( new string[] { "," }, System.StringSplitOptions.None );

			SequenceBase result = null;
			// Only the first field picks the class; the rest stays in the unsplit line.
			switch( paramList[ 0 ] ) {
				case BEFORE_SKILL:
					result = new Sequence_before_skill();
					break;
				case RECOVERY:
				case ATTACK:
					// With _LogFormat 0 this looks up SequenceAttack0, and recovery lines share
					// the same class as attack lines.
					System.Type type = System.Type.GetType( "Evmelio.DataModel.Battle.SequenceAttack" + _LogFormat );
					result = System.Activator.CreateInstance( type ) as SequenceBase;
					break;
				case DEAD:
					result = new Sequence_dead();
					break;
				case MOVE_TOP:
					result = new Sequence_move_top();
					break;
				case ATTACK_SKILL:
					result = new Sequence_attack_skill();
					break;
				case DEFENSE_SKILL:
					result = new SequenceDefenseSkill();
					break;
				case END:
					result = new Sequence_end();
					break;
				case TURN:
					// ターン表示
					result = new Sequence_turn();
					break;
				case ICON:
					result = new Sequence_icon();
					break;
				case ICON_END:
					result = new Sequence_icon_end();
					break;
				default:
					// A type with no step class, such as wait, builds nothing and its line is passed over.
					result = null;
					break;
			}
			// Each step gets the whole original line and parses its own fields.
			if( result != null ) result.initObject( param );

			return result;
		}

	}
}
