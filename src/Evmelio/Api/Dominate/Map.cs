using System;
using Evmelio.Api.Common;
using NorviVel.UniMonad;

namespace Evmelio.Api.Dominate
{
/// <summary>
/// Reply for the territory-capture map. The tiles, squads and bonuses are all delivered together in
/// this one object.
/// </summary>
public class Map : ResponseBase
{
  /// <summary>
  /// 環境種類(0：ノーマル、1：水中、2：宇宙)
  /// </summary>
  public int Environment;
  /// <summary>
  /// イベントページへのURL
  /// </summary>
  public string EventTopURL;
  /// <summary>
  /// 難易度
  /// </summary>
  public int Difficulty;
  /// <summary>
  /// マスの列数
  /// </summary>
  public int TileColmuns;
  /// <summary>
  /// マスの一覧
  /// </summary>
  public Tile[] Tiles;
  /// <summary>
  /// 小隊の一覧
  /// </summary>
  public Squad[] Squads;
  /// <summary>
  /// マップクリアボーナスの一覧
  /// </summary>
  public Bonus[] Bonuses;

  /// <summary>
  /// One square of the map. Type and TileEventType are separate codes, so a tile can be an ordinary
  /// square and still carry an event.
  /// </summary>
  public class Tile
  {
    /// <summary>
    /// マスID
    /// </summary>
    public int TileID;
    /// <summary>
    /// マスの種類（0：通過不可能、1：通常、2：イベント戦闘、3：イベントストーリー、4：ギミック）
    /// </summary>
    public int Type;
    /// <summary>
    /// マップ上に配置するアセット状態
    /// </summary>
    public int CurrentState;
    /// <summary>
    /// マップ上に配置するアセットの変更前状態
    /// </summary>
    public int BeforeState;
    /// <summary>
    /// イベント時のマスの種類（0：通常、1：強制戦闘、2：強制ストーリー、3：ギミックの質問.id指定、4：オーダー撤退、
    ///                         5：気絶（指定ターン戦闘不能になり、次回出撃時に復帰）、6：強制ストーリー復帰あり）
    /// </summary>
    public int TileEventType;
    /// <summary>
    /// イベント時のマスの種類毎に必要な情報（ストーリー、ギミック、ギミック結果）
    /// </summary>
    public Option<String> EventURL_OnRide;
    /// <summary>
    ///　クリアしたマスの種類毎に必要な情報（ストーリー、ギミック、ギミック結果、ギミックの質問）
    /// </summary>
    public Option<String> EventURL_OnClear;
    /// <summary>
    /// クリア済みであるか（0：未クリア、1：クリア済み）
    /// </summary>
    public int IsCleared;
    /// <summary>
    /// 新規獲得のキャラクター、アイテム情報
    /// </summary>
    public Option<RewardItem> RewardItem;
  }
  /// <summary>
  /// One squad on the map. Its units are split into a vanguard layer and a rear-guard layer.
  /// </summary>
  public class Squad
  {
    /// <summary>
    /// 小隊ID
    /// （配置はVanguardUnits,RearGuardUnitsの順番で決定
    /// 撤退は交戦しているユニット(VanguardUnitsの層から撤退していく)から
    /// 予備部隊のユニットの撤退は最後
    /// 撤退順は撤退開始→先鋒2枠目→先鋒3枠目→後詰１枠目→後詰２枠目→後詰3枠目→先鋒1枠目
    /// </summary>
    public int SquadID;
    /// <summary>
    /// 小隊名
    /// </summary>
    public string SquadName;
    /// <summary>
    /// 小隊パワー
    /// </summary>
    public int SquadPower;
    /// <summary>
    /// 現在の小隊かどうか（0：現小隊ではない、1：現在の小隊）
    /// </summary>
    public int IsCurrent;
    /// <summary>
    /// 先鋒層のユニット
    /// { SquadUnit }経験値関連のフィールドはisCurrent=1の場合のみ有効
    /// </summary>
    public Option<Unit>[] VanguardUnits;
    /// <summary>
    /// 後詰層のユニット
    /// </summary>
    public Option<Unit>[] RearGuardUnits;
  }
  /// <summary>
  /// A unit as it is shown on the map. The HP before the action and the current HP are both kept so
  /// the change between them can be shown.
  /// </summary>
  public class Unit
  {
    /// <summary>
    /// ユニットマスターID
    /// </summary>
    public int UnitID;
    /// <summary>
    /// ユニットユーザーID
    /// </summary>
    public int UnitUserID;
    /// <summary>
    /// パイロットマスターID
    /// </summary>
    public int PilotID;
    /// <summary>
    /// パイロットユーザーID
    /// </summary>
    public int PilotUserID;
    /// <summary>
    /// MS種別
    /// </summary>
    public int MSTypeID;
    /// <summary>
    /// レアリティグループID
    /// </summary>
    public int RarityGroupID;
    /// <summary>
    /// 小隊リーダーかどうか
    /// </summary>
    public bool IsLeader;
    /// <summary>
    /// 行動前HP
    /// </summary>
    public int BeforeHP;
    /// <summary>
    /// 現在HP
    /// </summary>
    public int CurrentHP;
    /// <summary>
    /// 最大HP
    /// </summary>
    public int MaxHP;
    /// <summary>
    /// 攻撃力
    /// </summary>
    public int Atk;
    /// <summary>
    /// 地形適応
    /// </summary>
    public String TerrainProper;
    /// <summary>
    /// 統率力
    /// </summary>
    public int Leadership;
    /// <summary>
    /// MS適性
    /// </summary>
    public int MSAppropriate;
    /// <summary>
    /// This field has no summary, so its range is set only by the server.
    /// </summary>
    public int Rank;
    /// <summary>
    /// 速度
    /// </summary>
    public int Spd;
    /// <summary>
    /// 現在レベル
    /// </summary>
    public int CurrentLevel;
    /// <summary>
    /// 最大レベル
    /// </summary>
    public int MaxLevel;
    /// <summary>
    /// オーラ発動状態かどうか
    /// </summary>
    public int Aura;
    /// <summary>
    /// 覚醒した際の使用スキルID
    /// </summary>
    public int Awaked;
  }
  /// <summary>
  /// A clear bonus is earned once the number of cleared tiles reaches RequireClearedTile.
  /// </summary>
  public class Bonus
  {
    /// <summary>
    /// クリア必要マス数
    /// </summary>
    public int RequireClearedTile;
    /// <summary>
    /// 新規獲得のキャラクター、アイテム情報
    /// </summary>
    public RewardItem RewardItem;
  }
  /// <summary>
  /// A reward entry. For a character, Amount is expected to be 1.
  /// </summary>
  public class RewardItem
  {
    /// <summary>
    /// 商品のID (登場キャラクターIDまたはアイテムID)
    /// </summary>
    public int ItemID;
    /// <summary>
    /// 商品名 (キャラクター・アイテムの名称)
    /// </summary>
    public string ItemName;
    /// <summary>
    /// 商品の個数 (キャラクターは1固定)
    /// </summary>
    public int Amount;
    /// <summary>
    /// 獲得済みかどうか
    /// </summary>
    public Boolean IsReceived;
  }
}
}
