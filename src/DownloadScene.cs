/*
 * Drives a horizontally paged carousel on a download screen, with indicator dots and a title and
 * description taken from two parallel arrays. Arrow buttons and indicator taps move the
 * SpringPanel target of msScrollView by whole cell widths. Drag gestures are recentred by
 * UICenterOnChild. Every path then calls DisplayIndicatorOfMSIndex, which derives the current page
 * from the target x and updates the dots and text. OnAtlasReady must run first to hook the drag
 * callback and show the first entry.
 */
using UnityEngine;

public class DownloadScene : MonoBehaviour {
	public UISprite logo;
	public UIScrollView msScrollView;
	public UIScrollView textScrollView;
	public UIGrid msGrid;
	public UIGrid indicatorGrid;
	public UILabel msTitle;
	public UILabel msDesc;
	/// <summary>
	/// Entry i of MS_TITLE and MS_DESC belongs to page i of msGrid, so both arrays need at least as
	/// many entries as msGrid has children.
	/// </summary>
	private readonly string[] MS_TITLE = new string[]{"ガンダム", "Zガンダム", "νガンダム", "ZZガンダム", "キュベレイ", "ジ・O", "ジオング", "サザビー"};
	private readonly string[] MS_DESC = new string[]{"地球連邦軍がジオン公国軍のザクを参考に開発した、白兵戦用ＭＳ。サイド７から運び出す予定であったが、ザクの急襲を受けたため、そのまま実戦配備された。「戦艦並の威力を誇る史上初のビーム兵器を持つＭＳ」という戦闘力の高さから「連邦の白いヤツ（ＭＳ）」として、ジオン公国軍の前線兵士を震え上がらせた。コクピット兼補助動力炉であるコアブロック（コア・ファイターの変形）を挟み込む形で、上半身のＡパーツと下半身のＢパーツが合体している。輸送機・ガンペリーからのパーツ投下により、空中換装も可能（ＴＶ）。オデッサ作戦以降、合体強化パーツでもある支援戦闘機・Ｇファイターとの連携により、戦い方に幅が出た（ＴＶ）。ソロモン攻略戦後、機体にマグネットコーティング処理が施され、反応速度がアップした。最後はア・バオア・クー戦においてジオン公国軍のジオングと相討ちとなった。",
		"エゥーゴのシンボルとして開発された可変ＭＳ。ガンダムＭｋ－IIとリック・ディアスの長所を兼ね備え、高い機動性と攻撃力を持つ。ＭＡ形態であるウェイブライダーは、単体での大気圏突入が可能であり、地上でも使用できる。高性能を誇るものの暴れ馬の如く扱いが非常に難しく、ベテランのパイロットですら音を上げており、設計者でもあるカミーユのみが扱えた。",
		"アムロ・レイが基礎設計をしたＮＴ専用ＭＳ。合体、変形はしないもののこれまでのガンダムタイプＭＳの能力の平均値を算出して造られたため、バランスが非常にとれている機体となった。放熱板に見えるフィン・ファンネルは、メガ粒子ビームを発射することができた。更に、４枚のフィン・ファンネルを使うことによってバリアー（Ｉフィールド）を張ることも出来る。サイコフレームを搭載し、全員の意思を受けて、阻止限界点を越えたアクシズの破片の軌道を変える奇跡を起こした。",
		"エゥーゴが開発した可変合体ＭＳ。コア・ブロック・システムを採用しており、コア・トップ、コア・ベース、コア・ファイターの三機に分離でき、それぞれが戦闘機として使用できる。機動力や攻撃力もずば抜けて高く、圧倒的なパワーでネオ・ジオンの繰り出すＭＳ群を撃破している。アクシズでの最終決戦の際には戦闘力強化のために強化型ＺＺガンダムへ改造し、更にフルアーマー形態へ換装している。",
		"アクシズで開発したＮＴ専用ＭＳ。両肩のバインダーにバーニアが内蔵されており、両腕を肩に格納することで高速機動形態に移行できる。サイコミュを搭載し、「ファンネル」によってオール・レンジ攻撃を可能としており、圧倒的な戦闘力を有している。",
		"パプテマス・シロッコが設計したハンドメイドＭＳ。巨体と鈍重に見えるフォルムとは裏腹に、機動性や運動性等は通常のＭＳと比較にならないほど高い。攻撃力も高く、常にエゥーゴのＭＳを圧倒しており、アクシズのキュベレイと互角の戦闘を行った。",
		"ジオン公国軍が開発した大型ＭＳ。脚部がない状態でも通常のＭＳとほぼ同じ頭頂高がある。サイコミュを搭載しており、有線式ビーム砲の腕を切り離して、オールレンジ攻撃が掛けられる。また、頭部だけを切り離しても攻撃出来る。８０％の完成度で出撃し、ア・バオア・クーＳフィールドでガンダムと交戦し中破させるが、自らも胴体を失う。最後はア・バオア・クー内でガンダムと相討ちとなった。",
		"ネオ・ジオンが開発したＮＴ専用ＭＳ。サイコ・フレームを搭載し、パイロットの意思をサイコミュへ迅速に伝達するためか、その巨体に似合わないほどの機動性を誇る。ファンネルによるオール・レンジ攻撃だけに頼ることなく、広域に攻撃が可能なビームショットライフルと胴体に内蔵された拡散メガ粒子砲でも複数のＭＳをまとめて倒すことが出来るほどの高い攻撃力を兼ね備えていた。常に前線で戦うシャアが愛用し、数々の戦場を勝利に導く。"};
	public void OnAtlasReady()
	{
		msScrollView.onDragFinished = DisplayIndicatorOfMSIndexAfterTouchGesture;
		msTitle.text = MS_TITLE[0];
		msDesc.text = MS_DESC[0];
	}
	
	public void OnPressedLeftArrow()
	{
		SpringPanel springPanel = msScrollView.GetComponent<SpringPanel>();
		// Moving the target one cell right shows the previous page. The index math wraps, so from
		// x = 0 it reports the last page.
		springPanel.target = new Vector3(springPanel.target.x + msGrid.cellWidth, springPanel.target.y, springPanel.target.z);
		springPanel.enabled = true;
		DisplayIndicatorOfMSIndex();
	}
	
	public void OnPressedRightArrow()
	{
		SpringPanel springPanel = msScrollView.GetComponent<SpringPanel>();
		// Moving the target one cell left shows the next page. For example, from x = 0 with cell
		// width 200 the target becomes -200 and page 1 is reported.
		springPanel.target = new Vector3(springPanel.target.x - msGrid.cellWidth, springPanel.target.y, springPanel.target.z);
		springPanel.enabled = true;
		DisplayIndicatorOfMSIndex();
	}
	
	/// <summary>
	/// Finds the tapped dot's sibling index in indicatorGrid and jumps straight to x = -i *
	/// cellWidth. The loop is bounded by msGrid's child count, so indicatorGrid needs at least that
	/// many children; a dot that is not found does nothing.
	/// </summary>
	public void OnPressedIndicator(GameObject indicatorObject)
	{
		if(indicatorObject == null) {
			return;
		}
		for(int i = 0; i < msGrid.transform.childCount; i++) {
			if(indicatorObject.transform.Equals(indicatorGrid.transform.GetChild(i))) {
				SpringPanel springPanel = msScrollView.GetComponent<SpringPanel>();
				springPanel.target = new Vector3(-1 * i * msGrid.cellWidth, springPanel.target.y, springPanel.target.z);
				springPanel.enabled = true;
				DisplayIndicatorOfMSIndex();
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs when a drag ends: Recenter snaps to the nearest child first, so the page is read from
	/// the snapped target rather than the raw drag position.
	/// </summary>
	private void DisplayIndicatorOfMSIndexAfterTouchGesture()
	{
		UICenterOnChild uiCenterOnChild = msGrid.GetComponent<UICenterOnChild>();
		uiCenterOnChild.Recenter();
		DisplayIndicatorOfMSIndex();
	}
	
	/// <summary>
	/// Converts target x to a page: x &lt;= 0 gives |x / cellWidth| mod count, and positive x
	/// counts back from the end. With 8 children and cell width 200, x = -400 gives page 2 and x =
	/// 400 gives 8 - 2 = 6. For x = 1600 the mod is 0 and the result 8 becomes page 0 through the
	/// later % count. The int cast truncates, so x = -300 gives page 1.
	/// </summary>
	private void DisplayIndicatorOfMSIndex()
	{
		// Returns the description scroll to its start so a new text is not shown scrolled partway.
		textScrollView.ResetPosition();
		SpringPanel springPanel = msScrollView.GetComponent<SpringPanel>();
		int currentMSIndex = 0;
		if(springPanel.target.x > 0) {
			currentMSIndex = msGrid.transform.childCount - (Mathf.Abs((int)(springPanel.target.x / msGrid.cellWidth))) % msGrid.transform.childCount;
		}
		else {
			currentMSIndex = (Mathf.Abs((int)(springPanel.target.x / msGrid.cellWidth))) % msGrid.transform.childCount;
		}
		for(int i = 0 ; i < msGrid.transform.childCount; i++) {
			if(currentMSIndex % msGrid.transform.childCount == i) {
				Transform pointTransform = indicatorGrid.transform.GetChild(i);
				UISprite pointSprite = pointTransform.GetComponent<UISprite>();
				pointSprite.spriteName = "dl_point_on";
				
				msTitle.text = MS_TITLE[i];
				msDesc.text = MS_DESC[i];
			}
			else {
				Transform pointTransform = indicatorGrid.transform.GetChild(i);
				UISprite pointSprite = pointTransform.GetComponent<UISprite>();
				pointSprite.spriteName = "dl_point_off";
			}
		}
	}
}
