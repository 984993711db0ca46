namespace BaseTypes
{
    /// <summary>
    /// Modulation, numbered as the BDA ModulationType. The transponder lists name the S2 pilot
    /// variants after what they load: "NBC_QPSK" is read as _8PSK_Pilot_On and "NBC_8PSK" (or
    /// "S2") as _8PSK_Pilot_Off, so these are the same values as mNBC_QPSK and mNBC_8PSK.
    /// </summary>
    public enum EModulationValues
    {
        NotDefined = 0, Auto = NotDefined,
        m16QAM = 1, M_16QAM = m16QAM,
        m32QAM = 2, M_32QAM = m32QAM,
        m64QAM = 3, M_64QAM = m64QAM,
        m128QAM = 7, M_128QAM = m128QAM,
        m256QAM = 11, M_256QAM = m256QAM,
        mQPSK = 20, QPSK = mQPSK,
        mBPSK = 21,
        mOQPSK = 22,
        m8VSB = 23,
        m16VSB = 24,
        m16APSK = 29, _16APSK = m16APSK,
        m32APSK = 30, _32APSK = m32APSK,
        mNBC_QPSK = 31, _8PSK_Pilot_On = mNBC_QPSK,
        mNBC_8PSK = 32, _8PSK_Pilot_Off = mNBC_8PSK,
    }
}
