using System;
using System.Collections;
using Battle;
using Battle.Updater;

namespace Battle.SkipGroup
{
    /// <summary>
    /// [Skipグループ処理] 個別スキップ処理のベースクラス
    /// </summary>
    public abstract class Base : YieldInstruction, IDisposable
    {
        /// <summary>
        /// バトルシステムを取得
        /// </summary>
        protected BattleSystem system { get { return this.system_; } }

        /// <summary>
        /// 更新管理オブジェクトを取得
        /// </summary>
        protected Updater.CoroutineUpdater updater { get { return this.updater_; } }

        /// <summary>
        /// 次周に進むか
        /// </summary>
        /// <returns>進まないならtrue</returns>
        public override bool MoveNext()
        {
            return (this.coroutine_ != null && this.coroutine_.running == true);
        }

        /// <summary>
        /// Start時処理
        /// </summary>
        /// <param name="system">バトルシステム</param>
        /// <param name="updater">更新管理オブジェクト</param>
        public void Start(BattleSystem system, CoroutineUpdater updater)
        {
            this.system_ = system;
            this.updater_ = updater;
            this.coroutine_ = updater.StartCoroutine(this.GroupCoroutine());
        }

        /// <summary>
        /// （自動コール不可）解放処理
        /// </summary>
        public virtual void Dispose()
        {
            //解放処理の多重呼び出しが考えられるのでチェック
            if (this.coroutine_ != null)
            {
                this.coroutine_.Stop();
                this.coroutine_ = null;
            }
        }

        /// <summary>
        /// [protected] コルーチン処理
        /// </summary>
        /// <returns>コルーチン</returns>
        protected abstract IEnumerator GroupCoroutine();

        /// <summary>
        /// バトルシステム
        /// </summary>
        private BattleSystem system_;

        /// <summary>
        /// 更新管理オブジェクト
        /// </summary>
        private CoroutineUpdater updater_;

        /// <summary>
        /// コルーチン管理オブジェクト
        /// </summary>
        private Updater.Coroutine coroutine_;
    }
}
