/*
 * Wraps an 8-byte LV8540 acquisition buffer and reads it back as two floats. GetAllChannels
 * returns a list holding one element, the float pair that GetData reads for channel 0.
 */
using System;
using System.Collections;

using RaltaLia.Acq;
using RaltaLia.LVDacEms;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    [Serializable]
    class LV8540Data : LVAcqData
    {
        const int NB_BYTES = 2 * sizeof(float);

        public LV8540Data()
            : base(LVAcqDataType.LVAcqDataTypeLv8540, NB_BYTES)
        {
        }

        /// <summary>
        /// Creates a new instance whose base buffer has the same 8-byte size, then copies this
        /// buffer's bytes into it.
        /// </summary>
        public override Object Clone()
        {
            LV8540Data newData = new LV8540Data();
            this.mData.CopyTo(newData.mData, 0);
            return newData;
        }

        public ArrayList GetAllChannels()
        {
            ArrayList fullList = new ArrayList();

            for (int iChannel = 0; iChannel < 1; iChannel++)
            {
                fullList.Add(GetData(iChannel));
            }
            return fullList;
        }
        
        /// <summary>
        /// Copies four raw bytes per value into a float in machine byte order. For channel 0, value
        /// i starts at byte 4 × i, so i = 1 reads bytes 4 to 7. Channel 1 or higher returns the
        /// pair {0, 0}.
        /// </summary>
        unsafe private float[] GetData(int channel)
        {
            float data = 0;
            Int16 length = 2;
            float[] outFloat = new float[length];
           
            if (channel < 1)
            {
                for (int i = 0; i < length; i++)
                {
                    int dataIdx = (sizeof(float)) * (0 * length + i) + (channel * 2) * sizeof(float);
                    float* pData = &data;

                    *((byte*)pData + 0) = mData[dataIdx + 0];
                    *((byte*)pData + 1) = mData[dataIdx + 1];
                    *((byte*)pData + 2) = mData[dataIdx + 2];
                    *((byte*)pData + 3) = mData[dataIdx + 3];

                    outFloat.SetValue(data, i);
                }

            }
            return outFloat;


        }
    }
}
