/*
 * Holds one character's stats in two layers: plain *_init fields set in the inspector or per
 * player class, and runtime FloatParameterSet and EncedLong objects that an init overload builds
 * from them. The runtime fields are hidden in edit mode and assigned only by init, so checkLive
 * and the Judgement routines that read them must run after init. init(owner, playerClass) rewrites
 * the class-dependent init values and then calls init(owner, true), while init(owner) calls
 * init(owner, false). Speed is scaled by dTriglavSpeed, which comes from Unity's fixedDeltaTime.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using static SyvoNo.Triglav.Universe;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// このオブジェクトの能力値パラメーター
	/// </summary>
	[System.Serializable]
	public class CommonStats
	{
		/// <summary>
		/// 死んでいるかどうか
		/// </summary>
		[PropertyOrder(10)]
		public bool isDead = false;
		/// <summary>
		/// 名前
		/// </summary>
		[PropertyOrder(10)]
		public string dispName = string.Empty;
		/// <summary>
		/// Unlike dispName it carries no PropertyOrder attribute, so Odin places it by the default
		/// order rather than with the order-10 group.
		/// </summary>
		public string dispName_jp = string.Empty;
		//----------------------------------------------------------
		// 初期値
		/// <summary>
		/// 筋力初期値
		/// </summary>
		[PropertyOrder(10)]
		public int strength_init = 6;
		/// <summary>
		/// ダメージ初期値（下限値・上限値）
		/// </summary>
		[PropertyOrder(10)]
		public int damage_low_init = 0, damage_high_init = 0;
		/// <summary>
		/// 防御力初期値
		/// </summary>
		[PropertyOrder(10)]
		public int defense_init = 0;
        /// <summary>
        /// 器用度初期値
        /// </summary>
        [PropertyOrder(10)]
		public int dexterity_init = 6;
		/// <summary>
		/// 体力初期値
		/// </summary>
		[PropertyOrder(10)]
		public int vitality_init = 100;
		/// <summary>
		/// 攻撃吸収初期値
		/// </summary>
		[PropertyOrder(10)]
		public float leech_init = 0;
        /// <summary>
        /// 反射初期値
        /// </summary>
        [PropertyOrder(10)]
        public float reflect_init = 0;
		/// <summary>
		/// 運動力初期値
		/// </summary>
		[PropertyOrder(10)]
		public int luck_init = 1;
		/// <summary>
		/// 速度初期値
		/// </summary>
		[PropertyOrder(10)]
		public float speed_init = 5.7f;
		/// <summary>
		/// 縄張り半径の初期値
		/// <para>この距離よりプレイヤーが近付くとモンスターは戦闘状態になる。（FC版「Dragon Slayer」準拠）</para>
		/// </summary>
		[PropertyOrder(10)]
		public float territoryRadius_init = 0;
        /// <summary>
        /// 視界距離初期値
        /// </summary>
        [PropertyOrder(10)]
        public float viewRadius_init = 256;
		/// <summary>
		/// 攻撃範囲初期値
		/// </summary>
		[PropertyOrder(10)]
		public float attackDistance_init = 48f;
		/// <summary>
		/// 攻撃時間初期値
		/// <para>（攻撃対象物との距離が「AttackDis」に入っていてから攻撃実行可能になるまでの攻撃準備時間）</para>
		/// </summary>
		[PropertyOrder(10)]
		public float attackTime_init = 0.9f;
		/// <summary>
        /// 必殺の間隔（きちんと毎フレームループの中で処理しないと時間が狂う罠）
		/// </summary>
		[PropertyOrder(20)]
        public float special_init = 720f;
		/// <summary>
		/// 必殺の攻撃範囲増幅値初期値
		/// </summary>
		[PropertyOrder(20)]
		public float specialAtkDistAmp_init = 3.8f;
		/// <summary>
		/// 必殺攻撃ダメージ増幅値初期値（ = 攻撃力 * 増幅値）
		/// </summary>
		[PropertyOrder(20)]
		public float specialDamageAmp_init = 1.5f;
		/// <summary>
		/// チャージ初期値
		/// <para>READ ONLY.</para>
		/// </summary>
		[PropertyOrder(20)]
		[Range(0.0f, 1.0f)]
		public float specialCharge_init = 1f;
        /// <summary>
        /// 回復量初期値（値を正負反転したらダメージを与える事もできる）
        /// </summary>
        [PropertyOrder(20)]
        public float healSpeed_init = 0f;
        /// <summary>
        /// Experience oby kill and eat monster.
        /// </summary>
        [PropertyOrder(30)]
        public long experience_init = 0L;
		/// <summary>
		/// Gold oby kill monster.
		/// </summary>
		[PropertyOrder(30)]
		public long gold_init = 0L;
        /// <summary>
        /// Score by kill monster.
        /// </summary>
        [PropertyOrder(30)]
        public long kill_init = 0L;
        //----------------------------------------------------------
        // 指定番号
        /// <summary>
        /// 筋力 (このオブジェクトで実行される攻撃の数値に加減算される値)
        /// </summary>
        [PropertyOrder(50), HideInEditorMode]
        public FloatParameterSet strength;
		/// <summary>
		/// ダメージ (このオブジェクトで実行される攻撃の基本値)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet damage;
		/// <summary>
		/// 防御力 (他者の攻撃を受けた時に最終数値から減算される値)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet defense;
        /// <summary>
        /// 器用度 (攻撃時の命中値/被攻撃時の回避値に影響する値)
        /// </summary>
        [PropertyOrder(50), HideInEditorMode]
        public FloatParameterSet dexterity;
		/// <summary>
		/// 体力 (0 になった時、そのオブジェクトの負けが決定する値)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet vitality;
		/// <summary>
		/// 攻撃吸収率 (この値が適用されたオブジェクトが与えるダメージから吸収される体力の率、totalMaxを超えることはできない)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet leech;
        /// <summary>
        /// 反射率 (この値が適用されたオブジェクトが受けるダメージから攻撃者へ返される率、totalMaxを超えることはできない)
        /// </summary>
        [PropertyOrder(50), HideInEditorMode]
        public FloatParameterSet reflect;
		/// <summary>
		/// 運動力 (攻撃時の減衰率や敵の速度を鈍らせる際の影響値に関する数値)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet luck;
		/// <summary>
		/// 移動速度 (オブジェクトの移動速度)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet speed;
		/// <summary>
		/// 縄張り半径
		/// <para>この距離よりプレイヤーが近付くとモンスターは戦闘状態になる。（FC版「Dragon Slayer」準拠）</para>
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet territoryRadius;
		/// <summary>
		/// 視界距離
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet viewRadius;
		/// <summary>
		/// 攻撃範囲 (オブジェクトが攻撃を実行できる範囲)
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet attackDistance;
		/// <summary>
		/// 攻撃時間
		/// <para>（攻撃対象物との距離が「AttackDis」に入っていてから攻撃実行可能になるまでの攻撃準備時間）</para>
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public FloatParameterSet attackTime;
		/// <summary>
		/// 必殺スキル
		/// <para>一定時間毎にチャージされるゲージのようなもの。必要とされる数値に達している時に必殺ボタンを押すと必殺特有のパラメーターが適用されてから必殺系データをリセット開始する。</para>
		/// </summary>
		[PropertyOrder(60), HideInEditorMode]
		public FloatParameterSet special;
		/// <summary>
		/// 必殺の攻撃範囲増幅値
		/// </summary>
		[PropertyOrder(60), HideInEditorMode]
		public FloatParameterSet specialAtkDistAmp;
		/// <summary>
		/// 必殺攻撃ダメージ増幅値（ = 攻撃力 * 増幅値）
		/// </summary>
		[PropertyOrder(60), HideInEditorMode]
		public FloatParameterSet specialDamageAmp;
        /// <summary>
        /// 回復量（値を正負反転したらダメージを与える事もできる）
        /// </summary>
        [PropertyOrder(60), HideInEditorMode]
        public FloatParameterSet healSpeed;
        //----------------------------------------------------------
        /// <summary>
        /// Experience by kill and eat monster.
        /// </summary>
        [PropertyOrder(50), HideInEditorMode]
		public EncedLong experience;
		/// <summary>
		/// Gold oby kill monster.
		/// </summary>
		[PropertyOrder(50), HideInEditorMode]
		public EncedLong gold;
        /// <summary>
        /// Score by kill monster.
        /// </summary>
        [PropertyOrder(50), HideInEditorMode]
        public EncedLong kill;
		/// <summary>
		/// Play time. [ tick / s ]
		/// </summary>
		[PropertyOrder(50)]
		public float playTime;
		//----------------------------------------------------------
		/// <summary>
		/// オーナー
		/// </summary>
		[HideInInspector]
		public GameObject owner;
		//----------------------------------------------------------
		public const float defaultZ = 0f;
		/// <summary>
		/// FC版 DS の1フレーム相当のTimeDeltaTime値を算出。
		/// </summary>
		public static float triglavFixedTime { get { return Time.fixedDeltaTime * 2f; } }
		/// <summary>
		/// FC版 DS の1フレーム相当のスピード数値の算出。
		/// </summary>
		public static float dTriglavSpeed { get { return UnityEngine.Mathf.Round((1f / triglavFixedTime)); } }
		//----------------------------------------------------------
		/// <summary>
		/// 生きてる判定
		/// </summary>
		/// <param name="stats"></param>
		/// <returns></returns>
		public static bool checkLive(CommonStats stats)
        {
            // A null stats object returns false without being touched; otherwise only the current
            // vitality charge decides, isDead is not consulted, and a charge of exactly 0 already
            // counts as not alive.
            return stats != null && stats.vitality.getCharge() > 0f;
        }
		//----------------------------------------------------------
		/// <summary>
		/// プレイヤーの取った職業によって初期値に違いをつけるやつ。
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="playerClass"></param>
		public virtual void init(GameObject owner, PlayerClass playerClass)
		{
			// Only Sword, Axe and Dagger are handled; any other PlayerClass keeps the *_init
			// values already on the object and still goes through init(owner, true).
			// territoryRadius_init and viewRadius_init are never overwritten here for any class.
			switch (playerClass)
			{
				// Sword is the middle profile: strength 6, dexterity 6, vitality 100, speed 5.7,
				// reach 42, attack time 18, special reach ×3 and special damage ×1.5.
				case PlayerClass.Sword:
					// Common
					this.experience_init = 0;
					// The reward counters restart at zero for every class, so once init rebuilds
					// the EncedLong values, earlier experience, gold and kills are replaced.
					this.gold_init = 0;
					this.kill_init = 0;
					// Param
					this.strength_init = 6;
					this.damage_low_init = 0;
					this.damage_high_init = 0;
					this.defense_init = 0;
					this.dexterity_init = 6;
					this.vitality_init = 100;
					this.leech_init = 0.0f;
					this.reflect_init = 0.0f;
					this.luck_init = 1;
					this.speed_init = 5.7f;
					this.attackDistance_init = 42f;
					this.attackTime_init = 18f;
					// special_init 720, specialCharge_init 1 and healSpeed_init 15 are the same in
					// all three classes; only the combat profile differs.
					this.special_init = 720f;
					this.specialCharge_init = 1f;
					this.specialAtkDistAmp_init = 3f;
					this.specialDamageAmp_init = 1.5f;
					this.healSpeed_init = 15f;
					break;
				// Axe trades dexterity and speed for strength and vitality (8, 4, 120, 5.4), has
				// the longest reach 48 and attack time 25, and favours special damage ×3 over
				// special reach ×1.5.
				case PlayerClass.Axe:
					// Common
					this.experience_init = 0;
					this.gold_init = 0;
					this.kill_init = 0;
					// Param
					this.strength_init = 8;
					this.damage_low_init = 0;
					this.damage_high_init = 0;
					this.defense_init = 0;
					this.dexterity_init = 4;
					this.vitality_init = 120;
					this.leech_init = 0.0f;
					this.reflect_init = 0.0f;
					this.luck_init = 1;
					this.speed_init = 5.4f;
					this.attackDistance_init = 48f;
					this.attackTime_init = 25f;
					this.special_init = 720f;
					this.specialCharge_init = 1f;
					this.specialAtkDistAmp_init = 1.5f;
					this.specialDamageAmp_init = 3f;
					this.healSpeed_init = 15f;
					break;
				// Dagger mirrors Axe: strength 4, dexterity 8, vitality 80, the highest speed 6,
				// the shortest reach 40 and attack time 10, with special reach ×1.8 and special
				// damage ×2.
				case PlayerClass.Dagger:
					// Common
					this.experience_init = 0;
					this.gold_init = 0;
					this.kill_init = 0;
					// Param
					this.strength_init = 4;
					this.damage_low_init = 0;
					this.damage_high_init = 0;
					this.defense_init = 0;
					this.dexterity_init = 8;
					this.vitality_init = 80;
					this.leech_init = 0.0f;
					this.reflect_init = 0.0f;
					this.luck_init = 1;
					this.speed_init = 6f;
					this.attackDistance_init = 40f;
					this.attackTime_init = 10f;
					this.special_init = 720f;
					this.specialCharge_init = 1f;
					this.specialAtkDistAmp_init = 1.8f;
					this.specialDamageAmp_init = 2f;
					this.healSpeed_init = 15f;
					break;
			}
			// Passing true marks the object as a player character, which in the overload below
			// changes only the lower limit of healSpeed.
			this.init(owner, true);
		}
		/// <summary>
		/// このオブジェクトが触っているMonoBehavior（Unityオブジェクトから付与されているやつ）からいろいろセットする。
		/// </summary>
		public virtual void init(GameObject owner)
        {
			// With isPC false the healSpeed total is given no lower bound, so a negative heal
			// value can stay negative.
			this.init(owner, false);
		}
        /// <summary>
        /// Builds every runtime stat anew from the *_init fields, so calling it again replaces the
        /// old objects and drops experience, gold, kills and any changes made to the earlier
        /// parameter sets. isDead, dispName and playTime are left as they are.
        /// </summary>
        public virtual void init(GameObject owner, bool isPC)
        {
			this.owner = owner;
			//----------------------------------------------------------
			// Common
            this.experience = new EncedLong(this.experience_init);
			this.gold = new EncedLong(this.gold_init);
            this.kill = new EncedLong(this.kill_init);
			//----------------------------------------------------------
			// 固有数値群
			this.strength = new FloatParameterSet(this.strength_init);
			// The low damage becomes the base value and the span high − low goes to
			// addBaseAddRandom; low 2 and high 5 give a span of 3, and the defaults 0 and 0 give
			// 0.
			this.damage = new FloatParameterSet(this.damage_low_init);
			this.damage.addBaseAddRandom(this.damage_high_init - this.damage_low_init);
			this.defense = new FloatParameterSet(this.defense_init);
			this.dexterity = new FloatParameterSet(this.dexterity_init);
			this.vitality = new FloatParameterSet(this.vitality_init);
			this.leech = new FloatParameterSet(this.leech_init);
			this.reflect = new FloatParameterSet(this.reflect_init);
			this.luck = new FloatParameterSet(this.luck_init);
			// Speed is the only stat scaled here: with Unity's default fixedDeltaTime of 0.02,
			// triglavFixedTime is 0.04 and dTriglavSpeed is Round(1 / 0.04) = 25, so Sword's 5.7
			// becomes 142.5. A different fixed timestep in the project can change every runtime
			// speed.
			this.speed = new FloatParameterSet(this.speed_init * dTriglavSpeed);
			//----------------------------------------------------------
			// スキル系
			this.territoryRadius		= new FloatParameterSet(this.territoryRadius_init);
			this.viewRadius				= new FloatParameterSet(this.viewRadius_init);
			this.attackDistance			= new FloatParameterSet(this.attackDistance_init);
			this.attackTime				= new FloatParameterSet(this.attackTime_init);
			// チャージ値初期化、チャージ値が満タン時にだけ発射できるようにする
			this.special = new FloatParameterSet(UnityEngine.Mathf.Round(this.special_init * 0.0416f));
			// The charge is written after construction, so specialCharge_init (default 1, the top
			// of its 0–1 range) replaces whatever the constructor set, and
			// setChargedZeroCharge(1f) is applied last, to the already charged set.
			this.special.charge.write(this.specialCharge_init);
			this.special.setChargedZeroCharge(1f);
			this.specialAtkDistAmp		= new FloatParameterSet(this.specialAtkDistAmp_init);
			this.specialDamageAmp		= new FloatParameterSet(this.specialDamageAmp_init);
			this.healSpeed				= new FloatParameterSet(this.healSpeed_init);
			// Player characters get a lower limit of 0, so their healSpeed total cannot go
			// negative; other objects get negative infinity, so a negative value stays negative.
			this.healSpeed.totalLowerLimit.write(!isPC ? float.NegativeInfinity : 0f);
			// 報酬値をセットする際はこのテンプレートを使用する
			this.strength.expInst = this.experience;
			// The fourteen parameter sets from strength through special each get the experience
			// and kill objects made above; specialAtkDistAmp, specialDamageAmp and healSpeed get
			// neither, and gold is given to no set. A new set that should carry these links needs
			// its own pair of assignments, since this class sets them nowhere else.
			this.strength.killInst = this.kill;
			this.damage.expInst = this.experience;
			this.damage.killInst = this.kill;
			this.defense.expInst = this.experience;
			this.defense.killInst = this.kill;
			this.dexterity.expInst = this.experience;
			this.dexterity.killInst = this.kill;
			this.vitality.expInst = this.experience;
			this.vitality.killInst = this.kill;
			this.leech.expInst = this.experience;
			this.leech.killInst = this.kill;
			this.reflect.expInst = this.experience;
			this.reflect.killInst = this.kill;
			this.luck.expInst = this.experience;
			this.luck.killInst = this.kill;
			this.speed.expInst = this.experience;
			this.speed.killInst = this.kill;
			this.territoryRadius.expInst = this.experience;
			this.territoryRadius.killInst = this.kill;
			this.viewRadius.expInst = this.experience;
			this.viewRadius.killInst = this.kill;
			this.attackDistance.expInst = this.experience;
			this.attackDistance.killInst = this.kill;
			this.attackTime.expInst = this.experience;
			this.attackTime.killInst = this.kill;
			this.special.expInst = this.experience;
			this.special.killInst = this.kill;
		}
	}
}
