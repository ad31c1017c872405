/*
 * Fixed-size ranking table kept in memory and loaded or saved through EasyStorage. update must be
 * called regularly to drive a small IDLE/LOAD/SAVE state machine. Load and save requests hand
 * load_data or save_data to the storage as callbacks that set result, and the exec steps wait
 * while result stays BUSY. save only raises a flag; the actual save starts on a later update once
 * idle. Subclasses supply ranking, serialization, validation and save staging.
 */
using System.IO;
using jalvator.easy;

namespace jalvator.game
{
    public class RankCellBase
    {
		protected enum FTask
		{
			IDLE = 0,
			LOAD,
			SAVE,
		}

		public enum Result
		{
			BUSY = 0,
			OK,
			ERROR,
		}

		public struct Record
		{
			public string name;
			public int score;
			public int chain;
			public int wave;
		}

		public const int RECORD_NAME_MAX = 16;

		protected FTask ftask;
		protected bool f_save;
		protected Result result;

		protected EasyStorage dev;
		protected string file_name;
		public Record[] record;
		protected string data_name;

        public RankCellBase(EasyStorage dev, int max, string fname, string dname)
        {
			this.dev = dev;
			this.file_name = fname;
			this.data_name = dname;
			this.ftask = FTask.IDLE;
			this.result = Result.OK;
			this.f_save = false;
			this.record = new Record[max];
			newdata();
        }

		public virtual void update()
		{
			fupdate();
		}
        protected void fupdate()
        {
			switch (this.ftask)
			{
				case FTask.IDLE:
					// A save requested during a load waits until the load returns to IDLE.
					if (this.f_save) save_init();
					break;
				case FTask.LOAD:
					load_exec();
					break;
				case FTask.SAVE:
					save_exec();
					break;
			}
		}

		public bool isExit()
		{
			// True only when no transfer is running and no save is queued.
			if (this.ftask != FTask.IDLE) return false;
			if (this.f_save) return false;
			return true;
		}


		public void newdata()
		{
			for (int i = 0; i < this.record.Length; i++)
			{
				this.set_record(i, "---------------", 0, 0, 0);
			}
		}
		protected void set_record(int no, string name, int score, int chain, int wave)
		{
			this.record[no].name = name;
			this.record[no].score = score;
			this.record[no].chain = chain;
			this.record[no].wave = wave;
		}

		public int register(string name, int score, int chain, int wave)
		{
			// Names are cut to 16 characters, and a null name throws at Length. A save is queued
			// only when the entry placed (rt >= 0).
			int nsize = name.Length;
			if (nsize > RECORD_NAME_MAX) nsize = RECORD_NAME_MAX;
			string rname = name.Substring(0, nsize);
			int rt = this.reg_rank(rname, score, chain, wave);
			if (rt >= 0)
				this.save();
			return rt;
		}
		protected virtual int reg_rank(string name, int score, int chain, int wave)
		{
			return -1;
		}


		public void reset()
		{
			this.newdata();
			this.save();
		}

		public void load()
		{
			// BUSY is set before the request so an OK or ERROR written by the callback is not
			// overwritten.
			this.result = Result.BUSY;
			this.dev.ReqLoad(this.file_name, load_data);
			this.ftask = FTask.LOAD;
		}
		protected bool load_exec()
		{
			switch (this.result)
			{
				case Result.BUSY:
					return false;
				case Result.OK:
					// On ERROR or a failed unpack, the state returns to IDLE with result showing
					// the error.
					if (!this.unpack())
						this.result = Result.ERROR;
					break;
			}
			this.ftask = FTask.IDLE;
			return true;
		}

		protected bool load_data(Stream stream)
		{
			if (stream != null && this.read_data(stream))
			{
				this.result = Result.OK;
				return true;
			}
			this.result = Result.ERROR;
			return false;
		}
		protected virtual bool read_data(Stream stream)
		{
			return false;
		}

		protected virtual bool unpack()
		{
			return true;
		}

		public bool isLoad()
		{
			return (this.ftask == FTask.LOAD);
		}

		public void save()
		{
			this.f_save = true;
		}

		protected void save_init()
		{
			this.save_make();
			this.dev.ReqSave(this.file_name, this.save_data);
			this.f_save = false;
			this.result = Result.BUSY;
			this.ftask = FTask.SAVE;
		}
		protected bool save_exec()
		{
			switch (this.result)
			{
				case Result.BUSY:
					return false;
				case Result.OK:
				case Result.ERROR:
				default:
					// Success and failure both end the save, and nothing retries.
					this.ftask = FTask.IDLE;
					break;
			}
			return true;
		}
		protected virtual void save_make()
		{
		}
		protected uint save_record(Record[] rec)
		{
			// Copies every record into rec, which needs at least record.Length entries, and sums
			// name lengths, scores, chains and waves as a uint. A 3-character name with score
			// 1000, chain 5 and wave 12 adds 1020.
			uint sum = 0;
			int val, i;
			for (i = 0; i < this.record.Length; i++)
			{
				val = this.record[i].name.Length;
				rec[i].name = this.record[i].name;
				sum += (uint)val;

				val = this.record[i].score;
				rec[i].score = val;
				sum += (uint)val;

				val = this.record[i].chain;
				rec[i].chain = this.record[i].chain;
				sum += (uint)val;

				val = this.record[i].wave;
				rec[i].wave = this.record[i].wave;
				sum += (uint)val;
			}
			return sum;
		}
		protected bool save_data(Stream stream)
		{
			if (stream != null && this.write_data(stream))
			{
				this.result = Result.OK;
				return true;
			}
			this.result = Result.ERROR;
			return false;
		}
		protected virtual bool write_data(Stream stream)
		{
			return false;
		}
    }
}
