namespace EVDANO.DAC.ConnectionStringBuilder {
}
