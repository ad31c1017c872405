/*
 * Defines one boss enemy by data: for each round, a short list of script numbers picks one of nine
 * action scripts, each a fixed sequence of EnemyBoss.Action steps ending in END. act_init turns a
 * step number sn for the current round into one of those scripts and rewinds the read position to
 * its start. player_collision tests the player's position against a fixed rectangle around the
 * boss. setSlow brings mov_s back toward mov_s_base by one step per call. The script runner, task
 * states and movement come from EnemyBoss; this class supplies only the tables, the hit box and
 * these overrides.
 */
using Microsoft.Xna.Framework;

namespace jalvator.game
{
    /// <summary>
    /// Both tables are filled once per instance and this class only reads them; the state it
    /// changes (slow_cnt, mov_s, act, act_ptr, act_read) is inherited from EnemyBoss.
    /// </summary>
    public class EnemyBossEV : EnemyBoss
    {
        /// <summary>
        /// Left edge of the hit box: the player's x minus the boss's pos_x must be at least -192.
        /// </summary>
        private const double CHECK_PL = -192.0;

        /// <summary>
        /// Right edge: the x difference may reach 211, so the box extends 19 units further to the
        /// right of pos_x than to the left, 403 units wide in all.
        /// </summary>
        private const double CHECK_PR = 211.0;

        /// <summary>
        /// Lowest allowed y difference from the boss's pos_y; with CHECK_PB the box spans 182
        /// units, centred on pos_y.
        /// </summary>
        private const double CHECK_PT = -91.0;

        /// <summary>
        /// Highest allowed y difference; player_collision treats all four bounds as inclusive.
        /// </summary>
        private const double CHECK_PB = 91.0;

        /// <summary>
        /// Per-round lists of script numbers, indexed first by ginf.getRound() and then by the step
        /// number passed to act_init. Rows 4 and 6 hold two scripts and the others hold one.
        /// act_init clamps the step to the row's last entry, so in round 4 step 0 picks script 4
        /// and every later step picks script 5, while one-entry rounds reuse the same script for
        /// every step. There are seven rows, so the round must be 0 to 6. Each value is a row index
        /// into actData, which has nine rows, 0 to 8.
        /// </summary>
        private int[][] actTable = new int[][]
        {
            new int[]
            {
                0
            },
            new int[]
            {
                1
            },
            new int[]
            {
                2
            },
            new int[]
            {
                3
            },
            new int[]
            {
                4,
                5
            },
            new int[]
            {
                6
            },
            new int[]
            {
                7,
                8
            }
        };

        /// <summary>
        /// Nine action scripts, one row each; act_init points act_ptr at index 0 of the chosen row.
        /// Every row ends with END. Every row opens with APPER except rows 4 and 8, which first run
        /// CSET and SPEEDUP; those two are the first script of round 4 and the later script of
        /// round 6. In the ENEMY groups of rows 4, 7 and 8, entries whose second argument is 0 take
        /// positive third arguments such as 32 or 64, and their partners with second argument 2
        /// take the negated values. The only LEFT and RIGHT entries with a second argument are in
        /// row 5.
        /// </summary>
        private EnemyBoss.Action[][] actData = new EnemyBoss.Action[][]
        {
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 128),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 192),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 256),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 320),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 2000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 6, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 100),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 100),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 3),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 100),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 3),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 100),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 3),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 100),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 3),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 12),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 700),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 6, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 5, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 3, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 3, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 6),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 2, 8),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 1, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 8),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 1, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.CSET),
                new EnemyBoss.Action(EnemyBoss.ACTASK.SPEEDUP),
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 2, -64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 6, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 4, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 4000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 1, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 4, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 4000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 2, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0, 300),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 1, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 1, 30),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 3, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 1, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 1, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 2, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 6, 0, 64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 2, -32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 6, 2, -64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 3, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 3, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 0, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 3, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 0, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 1000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 1, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            },
            new EnemyBoss.Action[]
            {
                new EnemyBoss.Action(EnemyBoss.ACTASK.CSET),
                new EnemyBoss.Action(EnemyBoss.ACTASK.SPEEDUP),
                new EnemyBoss.Action(EnemyBoss.ACTASK.APPER, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.CORE, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 0, 64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 2, -32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 2, -64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 6, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 4, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 4000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 1, 15),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 500),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 2, 10),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.UP, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.DOWN, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 3000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 0, 4, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 4000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.HATCH, 1, 5, 16),
                new EnemyBoss.Action(EnemyBoss.ACTASK.LEFT, 1),
                new EnemyBoss.Action(EnemyBoss.ACTASK.STBY),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5000),
                new EnemyBoss.Action(EnemyBoss.ACTASK.RIGHT, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 800),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 0),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 0, 32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 0, 64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 200),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 0, 2),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 2, 2, -32),
                new EnemyBoss.Action(EnemyBoss.ACTASK.WAIT, 5),
                new EnemyBoss.Action(EnemyBoss.ACTASK.ENEMY, 1, 2, -64),
                new EnemyBoss.Action(EnemyBoss.ACTASK.END)
            }
        };

        /// <summary>
        /// Hands every argument to EnemyBoss unchanged and adds no setup of its own; the
        /// boss-specific data lives in the initialised fields.
        /// </summary>
        public EnemyBossEV(AppBaseParam p, Player player, Deadline dead, EnemyGenBossEV gen, EnemyExpl expl) : base(p, player, dead, gen, expl)
        {
        }

        /// <summary>
        /// Hit test of the player's position point against a rectangle that moves with the boss;
        /// the player is not given any size, and the result is true when that point lies inside.
        /// </summary>
        protected override bool player_collision()
        {
            // Horizontal offset of the player from the boss; a positive bx means the player has a
            // larger x than pos_x.
            double bx = player.pos_x - pos_x;
            // Vertical offset, checked against the symmetric range -91 to 91.
            double by = player.pos_y - pos_y;
            // Inclusive on all four sides: with the boss at x 100, the player counts as touching
            // from x -92 up to x 311, and a y difference of exactly 91 or -91 still hits.
            return bx >= CHECK_PL && bx <= CHECK_PR && by >= CHECK_PT && by <= CHECK_PB;
        }

        /// <summary>
        /// Each call made while the boss is waiting, standing by or moving uses up one unit of
        /// slow_cnt and rescales mov_s from mov_s_base by (2 + remaining slow_cnt) / 2. In any
        /// other task, or once slow_cnt is 0, it changes nothing, so leftover counts are kept until
        /// one of those three tasks is active.
        /// </summary>
        public override void setSlow()
        {
            // Only these three task states are handled; every other TASK passes the switch with
            // slow_cnt and mov_s untouched.
            switch (task)
            {
            case EnemyBoss.TASK.WAIT:
            case EnemyBoss.TASK.STANDBY:
            case EnemyBoss.TASK.MOVE:
                // The positive-count guard keeps slow_cnt from going below 0 and leaves mov_s
                // alone once the count is used up.
                if (slow_cnt > 0)
                {
                    // Decrementing first means the factor below uses the count left after this
                    // call.
                    slow_cnt--;
                    // Worked values: slow_cnt 3 becomes 2 and mov_s = mov_s_base * 4 / 2, twice
                    // the base; the next calls give 1.5 times and then exactly the base at
                    // slow_cnt 0. Working in double keeps the half at odd sums such as 3 / 2.
                    mov_s = mov_s_base * (double)(2 + slow_cnt) / 2.0;
                    return;
                }
                // Reached when slow_cnt is already 0; mov_s keeps whatever value it last had.
                break;
            }
        }

        /// <summary>
        /// Loads the script for step sn of the current round. It looks up the round's row in
        /// actTable, takes the sn-th script number (clamped to the last one) and installs that
        /// actData row as act, with the read position rewound to its start.
        /// </summary>
        protected override void act_init(int sn)
        {
            // r first holds the round and is reused below for the script number.
            int r = ginf.getRound();
            // max is 1 for most rounds and 2 for rounds 4 and 6.
            int max = actTable[r].Length;
            // Steps past the end of the round's list repeat its last script: in round 6, sn 0
            // gives script 7, and sn 1, 2 or 5 all give script 8.
            if (sn >= max)
            {
                sn = max - 1;
            }
            // From here on r is the actData row index, not the round.
            r = actTable[r][sn];
            // act refers to a row of this instance's actData. That array is an instance field, so
            // each boss object builds its own copy of the scripts.
            act = actData[r];
            // Rewinding to entry 0 makes the chosen script start from its opening step, APPER or
            // CSET.
            act_ptr = 0;
            // act_read is set together with the new act and act_ptr; it is a field of EnemyBoss,
            // which reads it.
            act_read = true;
        }
    }
}
